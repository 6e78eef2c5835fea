/*
 * Keeps both coordinate systems on the exception for callers and writes their names into the
 * message.
 */
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Thrown when no transformation between two coordinate systems is available.
    /// </summary>
    public class TransformationMissingException : MapException
    {
        /// <summary>
        /// Either system may be null and then reads as "(none)", so a missing target gives "No
        /// transformation from &lt;name&gt; to (none).".
        /// </summary>
        public TransformationMissingException(ICoordinateSystem from, ICoordinateSystem to)
            : base("No transformation from " + (from == null ? "(none)" : from.Name) + " to " + (to == null ? "(none)" : to.Name) + ".")
        {
            From = from;
            To = to;
        }

        public ICoordinateSystem From { get; }

        public ICoordinateSystem To { get; }
    }
}
