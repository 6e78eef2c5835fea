namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the paper uses a unit that plots cannot use (pixels).
	/// </summary>
	public class PaperNotSupportedException : PlotProcessException
	{
		public PaperNotSupportedException()
		{
		}

		public PaperNotSupportedException( string message )
			: base( message )
		{
		}

		public PaperNotSupportedException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
