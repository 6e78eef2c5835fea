namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plotter configuration does not allow the requested plot.
	/// </summary>
	public class PlotConfigurationInvalidException : PlotEngineStateException
	{
		public PlotConfigurationInvalidException()
		{
		}

		public PlotConfigurationInvalidException( string message )
			: base( message )
		{
		}

		public PlotConfigurationInvalidException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
