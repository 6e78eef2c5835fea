namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Handles the event raised after a plot was rendered.
	/// </summary>
	public delegate void PlotRenderedEventHandler( object sender, PltPlotRenderedEventArgs e );
}
