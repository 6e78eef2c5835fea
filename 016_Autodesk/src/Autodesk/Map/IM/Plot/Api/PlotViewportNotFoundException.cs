namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that AutoCAD has save a wrong scale to the current plot configuarion
	///   because it could not find any viewport to use inside the plot configuration
	/// </summary>
	 
	public class PlotViewportNotFoundException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotViewportNotFoundException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotViewportNotFoundException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotViewportNotFoundException
		/// </summary>
		public PlotViewportNotFoundException()
		{
		}
	}
}
