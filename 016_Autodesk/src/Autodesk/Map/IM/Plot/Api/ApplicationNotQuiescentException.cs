namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the host application is not quiescent.
	/// </summary>
	public class ApplicationNotQuiescentException : PlotRuntimeException
	{
		public ApplicationNotQuiescentException()
		{
		}

		public ApplicationNotQuiescentException( string message )
			: base( message )
		{
		}

		public ApplicationNotQuiescentException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
