using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// An error of the map connector's map interface.
    /// </summary>
    public class MapGWSException : MapException
    {
        public MapGWSException(string message)
            : base(message)
        {
        }
    }
}
