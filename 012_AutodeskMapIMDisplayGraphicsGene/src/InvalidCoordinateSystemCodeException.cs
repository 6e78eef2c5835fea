namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    using System;
    using System.Security.Permissions;
    
    using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;

    /// <summary>
    /// Class InvalidCoordinateSystemCodeException.
    /// </summary>
    [Serializable]
    public class InvalidCoordinateSystemCodeException : GraphicsGenerationException
    {
        /// <summary>
        /// Stores the invalid coordinate system code.
        /// </summary>
        private string invalidCsCode;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCoordinateSystemCodeException"/> class.
        /// </summary>
        /// <param name="errorCode">The Map 3D error code.</param>
        internal InvalidCoordinateSystemCodeException(int errorCode)
            : this(null, errorCode)
        {
        }

        /// <summary>
        /// The Map 3D error code.
        /// </summary>
        private int mapErrorCode = Int32.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCoordinateSystemCodeException"/> class.
        /// </summary>
        /// <param name="invalidCsCode">The invalid coordinate system code.</param>
        /// <param name="errorCode">The Map 3D error code.</param>
        internal InvalidCoordinateSystemCodeException(string invalidCsCode, int errorCode)
            : base(
                string.IsNullOrEmpty(invalidCsCode) 
                ? "Map3D did not accept a NONE-coordinate system code (empty code)"
                : string.Format(
                    "The identifier\n\n\t'{0}'\n\n was not accepted by Map3D as a valid coordinate system code",
                    invalidCsCode))
        {
            // Int32.MinValue marks "not set" only until this constructor runs; both constructors
            // overwrite it.
            this.mapErrorCode = errorCode;
            // Null becomes empty, so the property never returns null; both null and empty use the
            // empty-code message.
            this.invalidCsCode = invalidCsCode == null ? string.Empty : invalidCsCode;
        }

        /// <summary>
        /// Gets the Map 3D error code.
        /// </summary>
        /// <value>The Map 3D error code.</value>
        public int MapErrorCode
        {
            get
            {
                return this.mapErrorCode;
            }
        }

        /// <summary>
        /// Gets the invalid coordinate system code.
        /// </summary>
        public string InvalidCoordinateSystemCode
        {
            get
            {
                return this.invalidCsCode;
            }
        }
    }
}
