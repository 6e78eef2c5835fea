namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot engine is in a state that does not allow the requested plot.
	/// </summary>
	public class PlotEngineStateException : PltApiException
	{
		public PlotEngineStateException()
		{
		}

		public PlotEngineStateException( string message )
			: base( message )
		{
		}

		public PlotEngineStateException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
