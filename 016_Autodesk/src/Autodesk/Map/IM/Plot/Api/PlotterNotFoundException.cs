using System;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plotter named by a plot (or by its drawing) is not known to the host application.
	/// </summary>
	public class PlotterNotFoundException : PlotDataInvalidException
	{
		private readonly string plotterName;

		private readonly string plotBaseName;

		public PlotterNotFoundException( string plotterName )
			: base( String.Format( "The plotter '{0}' is not available.", plotterName ) )
		{
			this.plotterName = plotterName;
		}

		public PlotterNotFoundException( IPlotBase plotBase )
			: base( "The plot(-template) names no plotter that is available." )
		{
			if( null == plotBase )
			{
				throw new ArgumentNullException( "plotBase" );
			}
			this.plotBaseName = plotBase.Name;
		}

		/// <summary>
		///   The name of the plotter that was not found, null when only the plot is known.
		/// </summary>
		public string PlotterName
		{
			get { return plotterName; }
		}

		/// <summary>
		///   The name of the plot(-template) whose plotter is missing, null when only the plotter name is known.
		/// </summary>
		public string PlotBaseName
		{
			get { return plotBaseName; }
		}
	}
}
