using System;
using System.Runtime.Serialization;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Thrown when the map of a drawing could not be imported into a display model.
    /// </summary>
    [Serializable]
    public class ImportFromMapFailedException : GraphicsGenerationException
    {
        public ImportFromMapFailedException(string message)
            : base(message)
        {
        }

        public ImportFromMapFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected ImportFromMapFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
