using System.ComponentModel;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Data of the event raised before a plot is rendered; a handler that sets Cancel stops the rendering.
	/// </summary>
	public class PltPlotRenderingEventArgs : CancelEventArgs
	{
		public PltPlotRenderingEventArgs( PltPlotRenderer renderer, IPlotBase plotBase )
		{
			Renderer = renderer;
			PlotBase = plotBase;
		}

		/// <summary>The renderer about to render the plot.</summary>
		public PltPlotRenderer Renderer { get; private set; }

		/// <summary>The plot(-template) to be rendered.</summary>
		public IPlotBase PlotBase { get; private set; }
	}
}
