/*
 * Defines a base exception that records the resource id of the display model object involved, plus
 * one sealed subclass per failure kind: validation, an existing or a missing resource, invalid
 * content, cancellation, a failed write, a path that is too long, unsaved files and a failed
 * backup. Every constructor is internal, so these exceptions are raised from within this assembly.
 * Each subclass passes its arguments unchanged to the base, except ValidationException, which
 * first appends the resource id to the message.
 */
using System;
using Autodesk.Map.IM.Exception;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// Base class to display model exceptions.
	/// </summary>
	[Serializable]
	public class DisplayModelException : IndustryModelException
	{
		/// <summary>
		/// Every constructor sets this once, and it cannot change afterwards. No constructor checks
		/// it, so it may be null.
		/// </summary>
		private readonly string resourceId;

		/// <summary>
		/// ResourceId of the display model that caused the exception.
		/// </summary>
		public string ResourceId
		{
			get { return resourceId; }
		}

		/// <summary>
		/// No message is passed on, so the message is whatever the base class supplies by default.
		/// </summary>
		internal DisplayModelException(string resourceId)
		{
			this.resourceId = resourceId;
		}
		internal DisplayModelException(string resourceId, string message) : base(message)
		{
			this.resourceId = resourceId;
		}
		/// <summary>
		/// Keeps the causing exception as the inner exception, so its type and stack trace stay
		/// reachable for callers.
		/// </summary>
		internal DisplayModelException(string resourceId, string message, System.Exception innerException) : base(message, innerException)
		{
			this.resourceId = resourceId;
		}
	}

	/// <summary>
	/// A validation exception.
	/// </summary>
    [Serializable]
    public sealed class ValidationException : DisplayModelException
    {
		internal ValidationException(string resourceId) : base(resourceId) {}
		/// <summary>
		/// The message is used as a format string with the resource id appended as " ({0})". For
		/// example, "Maps is null." with id "Map1" becomes "Maps is null. (Map1)". A brace in the
		/// message would be parsed as a format item, so "{1}" would make string.Format throw, and
		/// "{0}" would be replaced by the id.
		/// </summary>
		internal ValidationException([NotNull] string resourceId, string message) : base(resourceId, string.Format(message + @" ({0})", resourceId)) {}
        /// <summary>
        /// Same message building as the two-argument form, with the causing exception kept as the
        /// inner exception.
        /// </summary>
        internal ValidationException([NotNull] string resourceId, string message, System.Exception innerException) : base(resourceId, string.Format(message + @" ({0})", resourceId), innerException) {}
    }

	/// <summary>
	/// The requested file already exists.
	/// </summary>
	[Serializable]
	public sealed class ResourceExistsException : DisplayModelException
	{
		internal ResourceExistsException(string resourceId) : base(resourceId) {}
		internal ResourceExistsException(string resourceId, string message) : base(resourceId, message) {}
		/// <summary>
		/// Although its first parameter is named displayModel, it is stored as ResourceId like in
		/// the other overloads.
		/// </summary>
		internal ResourceExistsException(string displayModel, string message, System.Exception innerException) : base(displayModel, message, innerException) { }
	}

	/// <summary>
	/// The requested file does not exist.
	/// </summary>
	[Serializable]
	public sealed class ResourceDoesNotExistException : DisplayModelException
	{
		internal ResourceDoesNotExistException(string resourceId) : base(resourceId) { }
		internal ResourceDoesNotExistException(string resourceId, string message) : base(resourceId, message) { }
		internal ResourceDoesNotExistException(string displayModel, string message, System.Exception innerException) : base(displayModel, message, innerException) { }
	}

	/// <summary>
	/// The file does not contain an appropriate display model.
	/// </summary>
	[Serializable]
	public sealed class ResourceInvalidException : DisplayModelException
	{
		internal ResourceInvalidException(string resourceId) : base(resourceId) { }
		internal ResourceInvalidException(string resourceId, string message) : base(resourceId, message) { }
		internal ResourceInvalidException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}

	/// <summary>
	/// The operation has been canceled.
	/// </summary>
	[Serializable]
	public sealed class CanceledException : DisplayModelException
	{
		internal CanceledException(string resourceId) : base(resourceId) { }
		internal CanceledException(string resourceId, string message) : base(resourceId, message) { }
		internal CanceledException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}

	/// <summary>
	/// Unspecific write access problems.
	/// </summary>
	[Serializable]
	public sealed class WriteFailedException : DisplayModelException
	{
		/// <summary>
		/// Raised for write access problems. The display model's SaveAs catches this type from a
		/// map save, prints its message as a warning and continues with the remaining maps.
		/// </summary>
		internal WriteFailedException(string resourceId) : base(resourceId) { }
		internal WriteFailedException(string resourceId, string message) : base(resourceId, message) { }
		internal WriteFailedException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}

	/// <summary>
	/// Path is too long.
	/// </summary>
	[Serializable]
	public sealed class DisplayModelPathTooLongException : DisplayModelException
	{
		internal DisplayModelPathTooLongException(string resourceId) : base(resourceId) { }
		internal DisplayModelPathTooLongException(string resourceId, string message) : base(resourceId, message) { }
		internal DisplayModelPathTooLongException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}

	/// <summary>
	/// The file(s) have not beend serialized/persisted yet.
	/// </summary>
	[Serializable]
	public sealed class DisplayModelIsNotSerializedException : DisplayModelException
	{
		/// <summary>
		/// Backup throws this when the display model itself is unsaved, or when any object it
		/// gathers has an empty file name.
		/// </summary>
		internal DisplayModelIsNotSerializedException(string resourceId) : base(resourceId) { }
		internal DisplayModelIsNotSerializedException(string resourceId, string message) : base(resourceId, message) { }
		internal DisplayModelIsNotSerializedException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}

	/// <summary>
	/// Backup exception.
	/// </summary>
	[Serializable]
	public sealed class DisplayModelBackupFailedException : DisplayModelException
	{
		/// <summary>
		/// Backup uses this for an unwritable target, an existing target when overwriting is off,
		/// and a failed delete of the old file. It also wraps any SystemException thrown during the
		/// zip work.
		/// </summary>
		internal DisplayModelBackupFailedException(string resourceId) : base(resourceId) { }
		internal DisplayModelBackupFailedException(string resourceId, string message) : base(resourceId, message) { }
		internal DisplayModelBackupFailedException(string resourceId, string message, System.Exception innerException) : base(resourceId, message, innerException) { }
	}
}
