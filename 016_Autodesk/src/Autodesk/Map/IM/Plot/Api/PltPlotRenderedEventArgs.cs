using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Data of the event raised after a plot was rendered into its drawing.
	/// </summary>
	public class PltPlotRenderedEventArgs : EventArgs
	{
		public PltPlotRenderedEventArgs( PltPlotDwg plotDwg )
		{
			PlotDwg = plotDwg;
		}

		/// <summary>The drawing the plot was rendered into.</summary>
		public PltPlotDwg PlotDwg { get; private set; }
	}
}
