/*
 * Defines the exceptions the GWS interface raises: a base type derived from MapException and eight
 * subclasses, each naming one kind of failure. Only the base type can turn an AutoCAD error status
 * into message text. The subclasses offer just message, message-with-inner and parameterless
 * constructors, each passing straight to the base. Callers can catch GwsInterfaceException to
 * handle every GWS failure at once, or catch a subclass for one failure kind.
 */
using System;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.GwsInterface
{
    /// <summary>
    /// Root of the GWS exception hierarchy; it adds no fields, so what it carries comes from
    /// MapException.
    /// </summary>
    [Serializable]
    public class GwsInterfaceException : MapException
    {
        /// <summary>
        /// Appends the status text after one space, so the message "Open failed" becomes "Open
        /// failed " followed by that text; the helper returns a pointer to null-terminated
        /// characters that new string copies, which is why the constructor is unsafe.
        /// </summary>
        public unsafe GwsInterfaceException(string message, Acad.ErrorStatus es)
            : base(string.Format("{0} {1}", message, new string(Module1.acadErrorStatusText(es))))
        {

        }

        /// <summary>
        /// Keeps the lower-level exception as InnerException so the original cause stays reachable
        /// after rewrapping.
        /// </summary>
        public GwsInterfaceException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsInterfaceException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Leaves the message to MapException's parameterless constructor.
        /// </summary>
        public GwsInterfaceException()
        {
        }
    }

    /// <summary>
    /// Signals that a data store connection could not be found; like every subclass here it adds no
    /// state, so only its type sets it apart.
    /// </summary>
    [Serializable]
    public class GwsDataStoreConnectionNotFoundException : GwsInterfaceException
    {
        public GwsDataStoreConnectionNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsDataStoreConnectionNotFoundException(string message)
            : base(message)
        {

        }

        public GwsDataStoreConnectionNotFoundException()
        {
        }
    }

    /// <summary>
    /// Signals that no feature source was found for a layer.
    /// </summary>
    [Serializable]
    public class GwsFeatureSourceNotFoundForLayerException : GwsInterfaceException
    {
        public GwsFeatureSourceNotFoundForLayerException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsFeatureSourceNotFoundForLayerException(string message)
            : base(message)
        {

        }

        public GwsFeatureSourceNotFoundForLayerException()
        {
        }
    }

    /// <summary>
    /// Signals that a requested resource was not found.
    /// </summary>
    [Serializable]
    public class GwsResourceNotFoundException : GwsInterfaceException
    {
        public GwsResourceNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsResourceNotFoundException(string message)
            : base(message)
        {

        }

        public GwsResourceNotFoundException()
        {
        }
    }


    /// <summary>
    /// Signals a failed save; the inner-exception form can carry the underlying cause.
    /// </summary>
    [Serializable]
    public class GwsSaveFailedException : GwsInterfaceException
    {
        public GwsSaveFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsSaveFailedException(string message)
            : base(message)
        {

        }

        public GwsSaveFailedException()
        {
        }
    }

    /// <summary>
    /// Signals that the database connection was lost.
    /// </summary>
    [Serializable]
    public class GwsDbConnectionLostException : GwsInterfaceException
    {
        public GwsDbConnectionLostException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsDbConnectionLostException(string message)
            : base(message)
        {

        }

        public GwsDbConnectionLostException()
        {
        }
    }

    /// <summary>
    /// Signals a failure while setting the job.
    /// </summary>
    [Serializable]
    public class GwsSetJobFailedException : GwsInterfaceException
    {
        public GwsSetJobFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsSetJobFailedException(string message)
            : base(message)
        {

        }

        public GwsSetJobFailedException()
        {
        }
    }
    /// <summary>
    /// Signals that regenerating graphics failed.
    /// </summary>
    [Serializable]
    public class GwsRegenerateGraphicsFailedException : GwsInterfaceException
    {
        public GwsRegenerateGraphicsFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsRegenerateGraphicsFailedException(string message)
            : base(message)
        {

        }

        public GwsRegenerateGraphicsFailedException()
        {
        }
    }
    /// <summary>
    /// Signals that reading a FID failed.
    /// </summary>
    [Serializable]
    public class GwsReadFidFailedException : GwsInterfaceException
    {
        public GwsReadFidFailedException(string message, System.Exception innerException)
            : base(message, innerException)
        {

        }

        public GwsReadFidFailedException(string message)
            : base(message)
        {

        }

        public GwsReadFidFailedException()
        {
        }
    }
}
