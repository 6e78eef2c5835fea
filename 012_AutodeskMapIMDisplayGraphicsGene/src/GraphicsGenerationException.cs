using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Thrown when graphics generation fails.
    /// </summary>
    [Serializable]
    public class GraphicsGenerationException : System.Exception
    {
        public GraphicsGenerationException()
        {
        }

        public GraphicsGenerationException(string message)
            : base(message)
        {
        }

        public GraphicsGenerationException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        protected GraphicsGenerationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Throws a <see cref="GraphicsGenerationException"/> with the message for a failure of the map platform or of
        /// native code; any other exception is left to the caller to rethrow.
        /// </summary>
        public static void TranslateException(System.Exception exception, string message)
        {
            if (exception is MgException || exception is SEHException || exception is COMException)
            {
                throw new GraphicsGenerationException(message, exception);
            }
        }
    }
}
