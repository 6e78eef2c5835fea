/*
 * Derives from GraphicsGenerationException, so any handler that catches that base type also
 * catches this failure.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Thrown when a map could not be drawn into its drawing.
    /// </summary>
    [Serializable]
    public class DrawingInMapFailedException : GraphicsGenerationException
    {
        public DrawingInMapFailedException(string message)
            : base(message)
        {
        }

        public DrawingInMapFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed with [Serializable] so the exception can be rebuilt from serialized data, such as
        /// when it crosses application domains.
        /// </summary>
        protected DrawingInMapFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
