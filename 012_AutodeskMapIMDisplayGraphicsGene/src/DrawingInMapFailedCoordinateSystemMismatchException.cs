/*
 * Sealed, serializable graphics generation exception whose constructors are internal, so it is
 * raised from within this assembly; one constructor takes no arguments and the other passes a
 * non-null message to GraphicsGenerationException.
 */
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    [System.Serializable]
    public sealed class DrawingInMapFailedCoordinateSystemMismatchException : GraphicsGenerationException
    {
        #region Constructors

        internal DrawingInMapFailedCoordinateSystemMismatchException()
        {
        }


        internal DrawingInMapFailedCoordinateSystemMismatchException([NotNull] string message)
            : base(message)
        {
        }

        #endregion
    }
}
