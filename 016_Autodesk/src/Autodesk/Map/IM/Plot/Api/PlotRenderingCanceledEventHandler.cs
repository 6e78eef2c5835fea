namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Handles the event raised when the rendering of a plot was canceled.
	/// </summary>
	public delegate void PlotRenderingCanceledEventHandler( object sender, PltPlotRenderingCanceledEventArgs e );
}
