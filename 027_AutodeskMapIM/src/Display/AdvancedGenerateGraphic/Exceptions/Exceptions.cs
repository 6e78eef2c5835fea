/*
 * Declares internal serializable exception types for this plugin: four derive from MapException
 * and IllegalStateException derives from ApplicationException. Only
 * DocumentCsNotSupportedException carries data beyond its message, namely the document name and
 * SRID, which its constructor also writes into that message.
 */
using System;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions
{
    /// <summary>
    /// An exception class for an internal error
    /// </summary>
    [Serializable]
    internal class DocumentCsNotSupportedException : MapException
    {
        private String documentName;
        private long srid;

        /// <summary>
        /// Leaves documentName null and srid 0, so both getters return those defaults.
        /// </summary>
        internal DocumentCsNotSupportedException()
        {

        }

        /// <summary>
        /// For name Roads and SRID 4326 the message reads "The document's Roads SRID 4326 is not
        /// supported."; a null name is concatenated as empty text.
        /// </summary>
        internal DocumentCsNotSupportedException(String documentName,long srid)
            : base("The document's " + documentName + " SRID " + srid + " is not supported.")
        {
            this.documentName = documentName;
            this.srid = srid;
        }

        internal string DocumentName { get { return documentName; } }
        internal long Srid { get { return srid; } }
    }

    /// <summary>
    /// Thrown when an exception occurs when a polygon has become invalid
    /// </summary>
    [Serializable]
    internal class InvalidPolygonException : MapException
    {
        internal InvalidPolygonException(String message)
            : base(message)
        {
            
        }

        /// <summary>
        /// Passes the causing exception to the base together with the message.
        /// </summary>
        internal InvalidPolygonException(String message, System.Exception baseException)
            : base(message, baseException)
        {
        }
    }

	[Serializable]
	internal class MapConnectionException : MapException
	{
		internal MapConnectionException(String message)
			: base(message)
		{

		}
	}


    [Serializable]
    internal class IllegalStateException : ApplicationException
    {
        internal IllegalStateException(String message)
            : base(message)
        {

        }
    }
    
    
    [Serializable]
    internal class UserNotAdminException : MapException
    {
        internal UserNotAdminException(String message)
            :base(message)
        {

        }
    }
}
