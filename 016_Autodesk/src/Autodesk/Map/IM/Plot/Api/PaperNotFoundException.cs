namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plotter has no paper of the requested name.
	/// </summary>
	public class PaperNotFoundException : PlotDataInvalidException
	{
		public PaperNotFoundException()
		{
		}

		public PaperNotFoundException( string message )
			: base( message )
		{
		}

		public PaperNotFoundException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
