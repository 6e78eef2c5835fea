namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plotter cannot plot to a file, so the plot must go to paper.
	/// </summary>
	public class MustPlotToPaperException : PlotConfigurationInvalidException
	{
		public MustPlotToPaperException()
		{
		}

		public MustPlotToPaperException( string message )
			: base( message )
		{
		}

		public MustPlotToPaperException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
