namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that no drawing is open in the host application.
	/// </summary>
	public class DocumentNotOpenException : PlotRuntimeException
	{
		public DocumentNotOpenException()
		{
		}

		public DocumentNotOpenException( string message )
			: base( message )
		{
		}

		public DocumentNotOpenException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
