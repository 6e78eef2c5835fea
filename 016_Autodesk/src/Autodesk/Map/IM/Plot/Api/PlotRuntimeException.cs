namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the host application is not in a state that lets the plot API run the operation.
	/// </summary>
	public class PlotRuntimeException : PltApiException
	{
		public PlotRuntimeException()
		{
		}

		public PlotRuntimeException( string message )
			: base( message )
		{
		}

		public PlotRuntimeException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
