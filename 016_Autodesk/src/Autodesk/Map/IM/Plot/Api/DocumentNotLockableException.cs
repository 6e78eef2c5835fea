namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that a drawing could not be locked.
	/// </summary>
	public class DocumentNotLockableException : PlotRuntimeException
	{
		public DocumentNotLockableException()
		{
		}

		public DocumentNotLockableException( string message )
			: base( message )
		{
		}

		public DocumentNotLockableException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
