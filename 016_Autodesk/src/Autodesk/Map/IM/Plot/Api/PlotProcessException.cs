namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that rendering or plotting a plot failed while it was processed.
	/// </summary>
	public class PlotProcessException : PltApiException
	{
		public PlotProcessException()
		{
		}

		public PlotProcessException( string message )
			: base( message )
		{
		}

		public PlotProcessException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
