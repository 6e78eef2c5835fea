namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the name specified to select on AutoCAD layout to be plotted can
	///   not be found inside of the AutoCAD drawing.
	/// </summary>
	 
	public class PlotLayoutNotFoundException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotLayoutNotFoundException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotLayoutNotFoundException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotLayoutNotFoundException.
		/// </summary>
		public PlotLayoutNotFoundException()
		{
		}
	}
}
