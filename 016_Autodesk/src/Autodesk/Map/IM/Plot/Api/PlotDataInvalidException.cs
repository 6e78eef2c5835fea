namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot data read from the database is incomplete or invalid.
	/// </summary>
	public class PlotDataInvalidException : PltApiException
	{
		public PlotDataInvalidException()
		{
		}

		public PlotDataInvalidException( string message )
			: base( message )
		{
		}

		public PlotDataInvalidException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
