using System;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Data of the event raised when a handler of the rendering event canceled the rendering of a plot.
	/// </summary>
	public class PltPlotRenderingCanceledEventArgs : EventArgs
	{
		public PltPlotRenderingCanceledEventArgs( PltPlotRenderer renderer, IPlotBase plotBase )
		{
			Renderer = renderer;
			PlotBase = plotBase;
		}

		/// <summary>The renderer whose rendering was canceled.</summary>
		public PltPlotRenderer Renderer { get; private set; }

		/// <summary>The plot(-template) that was not rendered.</summary>
		public IPlotBase PlotBase { get; private set; }
	}
}
