namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot viewport can not be changed because the plot is already
	///   initialized for main viewport size and an assigned paper size.
	/// </summary>
	 
	public class PlotViewportNotChangeableException : PlotRuntimeException
	{
		
		/// <summary>Creates a new instance of PlotViewportNotChangeableException.</summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred
		/// </param>
		public PlotViewportNotChangeableException( string message )
			: base( message )
		{
		}

		/// <summary>
		///   Creates a new instance of PlotViewportNotChangeableException.
		/// </summary>
		public PlotViewportNotChangeableException()
		{
		}
	}
}
