using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Data of the event raised when the display model map of a map place holder was loaded for rendering.
	/// </summary>
	public class DisplayModelMapLoadedEventArgs : EventArgs
	{
		public DisplayModelMapLoadedEventArgs( IPlotMap plotMap, IDisplayModelMap displayModelMap )
		{
			PlotMap = plotMap;
			DisplayModelMap = displayModelMap;
		}

		/// <summary>The map place holder.</summary>
		public IPlotMap PlotMap { get; private set; }

		/// <summary>Its loaded display model map.</summary>
		public IDisplayModelMap DisplayModelMap { get; private set; }
	}
}
