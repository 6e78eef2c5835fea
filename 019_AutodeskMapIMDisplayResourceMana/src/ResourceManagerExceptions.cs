/*
 * Defines the exceptions raised by the file-based resource repository. They share an abstract base
 * derived from IndustryModelException. Each sealed subclass fills a localized message template
 * from Resources with the affected file, directory or resource name. Every constructor is
 * internal, so only this assembly creates them, while callers elsewhere can catch them. Two of the
 * subclasses also accept an inner exception to keep the underlying I/O or argument failure.
 */
using System;

using Autodesk.Map.IM.Display.ResourceManager.Properties;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Display.ResourceManager
{
   /// <summary>
   /// Catching this abstract base handles any of the repository failures below with one clause.
   /// </summary>
   [Serializable()]
   public abstract class ResourceManagerException : IndustryModelException
   {
      internal ResourceManagerException() : base() {}

      internal ResourceManagerException(string message) : base(message) {}

      internal ResourceManagerException(string message, System.Exception innerException) : base(message, innerException) {}
   }

   [Serializable()]
   public sealed class RMFileNotExistException : ResourceManagerException
   {
      internal RMFileNotExistException(string filename) : base(string.Format(Resources.FileNotExistExceptionMessage, filename)) { }
   }

   [Serializable()]
   public sealed class RMFileNotReadableException : ResourceManagerException
   {
      internal RMFileNotReadableException(string filename) : base(string.Format(Resources.FileNotReadableExceptionMessage, filename)) { }
   }

   [Serializable()]
   public sealed class RMFileReadOnlyException : ResourceManagerException
   {
      internal RMFileReadOnlyException(string filename) : base(string.Format(Resources.FileReadOnlyExceptionMessage, filename)) { }
   }

   [Serializable()]
   public sealed class RMInvalidDirectoryException : ResourceManagerException
   {
      internal RMInvalidDirectoryException(string directory) : base(string.Format(Resources.InvalidDirectoryExceptionMessage, directory)) { }
      
      /// <summary>
      /// Used when the directory text caused a framework error; the original exception stays
      /// available through InnerException.
      /// </summary>
      internal RMInvalidDirectoryException(string directory, System.Exception innerException) : base(string.Format(Resources.InvalidDirectoryExceptionMessage, directory), innerException) { }
   }

   [Serializable()]
   public sealed class RMDeleteFailedException : ResourceManagerException
   {
      internal RMDeleteFailedException(string resourceName) : base(string.Format(Resources.DeleteFailedExceptionMessage, resourceName)) { }

      internal RMDeleteFailedException(string resourceName, System.Exception innerException) : base(string.Format(Resources.DeleteFailedExceptionMessage, resourceName), innerException) { }
   }

}
