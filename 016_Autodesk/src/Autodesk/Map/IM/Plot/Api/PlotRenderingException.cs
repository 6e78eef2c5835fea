namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that an error occurred while a plot was rendered into a drawing.
	/// </summary>
	public class PlotRenderingException : PlotProcessException
	{
		public PlotRenderingException()
		{
		}

		public PlotRenderingException( string message )
			: base( message )
		{
		}

		public PlotRenderingException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
