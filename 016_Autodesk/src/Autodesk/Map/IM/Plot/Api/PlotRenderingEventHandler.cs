namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Handles the event raised before a plot is rendered.
	/// </summary>
	public delegate void PlotRenderingEventHandler( object sender, PltPlotRenderingEventArgs e );
}
