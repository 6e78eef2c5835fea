/*
 * Sealed, serializable graphics generation exception with internal constructors. One takes no
 * arguments, and the others take a resource id with a message and optionally an inner exception,
 * forwarding the message and inner exception to GraphicsGenerationException.
 */
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    [System.Serializable]
    public sealed class IsBlockedException : GraphicsGenerationException
    {
        #region Constructors

        internal IsBlockedException()
        {
        }


        internal IsBlockedException([CanBeNull] string resourceId, [CanBeNull] string message)
            : base(message)
        {
        }


        internal IsBlockedException([CanBeNull] string resourceId, [CanBeNull] string message, [CanBeNull] System.Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
