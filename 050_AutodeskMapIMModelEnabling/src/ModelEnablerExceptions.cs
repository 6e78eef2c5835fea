using System;
using JetBrains.Annotations;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.ModelEnabling
{
	/// <summary>
	/// An exception thrown when a model enabler error occurs
	/// </summary>
	[Serializable]
	public class ModelEnablerException : IndustryModelException
	{
		/// <summary>
		/// The constructors are internal, so only this assembly can raise model enabler exceptions.
		/// </summary>
		internal ModelEnablerException() : base()
		{ }

		internal ModelEnablerException(string message) : base(message)
		{ }

		internal ModelEnablerException(string message, System.Exception innerException) : base(message, innerException)
		{ }
	}


	/// <summary>
	/// An exception thrown when the model enabler interface crashed due to an unhandled exception
	/// </summary>
	[Serializable]
	public sealed class ModelEnablerInitializationFailedException : ModelEnablerException
	{
		#region Constructor
		internal ModelEnablerInitializationFailedException([NotNull] string message, [NotNull] System.Exception innerException)
			: base(message, innerException)
		{ }
		#endregion


		#region Methods
		/// <summary>
		/// Gets the fixed Response of all thrown ModelEnablerExceptions of this type
		/// </summary>
		protected override Response? FixedResponse
		{
			// Every initialization failure asks for the process to exit; it is never left to the
			// caller to decide.
			get { return Response.ExitProcess; }
		}
		#endregion
	}
}
