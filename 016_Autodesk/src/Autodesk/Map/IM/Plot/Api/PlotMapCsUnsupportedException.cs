using System;
using Autodesk.Map.IM.Plot.Data;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the Display Model Map Ref which is to be plotted has a coordinate
	///   system (CS) assigned which is not supported.
	/// </summary>
	 
	public class PlotMapCsUnsupportedException : PlotDataInvalidException
	{
		/// <summary>
		///   Stores the coordinate system code of the unsupported or invalid coordinate
		///   system.
		/// </summary>
		private string csCode;

		/// <summary>
		///   Stores the throwing plot base's name.
		/// </summary>
		private string plotName;

		/// <summary>
		///   Caches the draw order index of the unsupported DM map.
		/// </summary>
		private Int64 draworderIndex;

		/// <summary>
		///    Performs implementation of the object's constructor independent of the used
		///   overload.
		/// </summary>
		/// <param name="plotName">
		///   The name of the plot or plot template.
		/// </param>
		/// <param name="draworderIndex">
		///     Draw order index of the DM map ref holding the coordinate system information.
		/// </param>
		/// <param name="csCode">
		///   The unsupported coordinate system of the DM map ref.
		/// </param>
		private void CtorInit( string plotName, Int64 draworderIndex, string csCode )
		{
			this.plotName = plotName;
			this.csCode = csCode;
			this.draworderIndex = draworderIndex;
		}

		/// <summary>
		///   Creates an instance of PlotMapCsUnsupportedException.
		/// </summary>
		/// 
		/// <param name="plotMap">
		///   The corresponding DM map ref of the plot or plot template.
		/// </param>
		/// 
		/// <param name="unsupportedCsCode">
		///   The unsupported coordinate system of the DM map ref.
		/// </param>
		public PlotMapCsUnsupportedException( IPlotMap plotMap,
		                                      string unsupportedCsCode )
			: base( String.Format(
					"The Display Model of the map place holder with the draw" +
					" order index [{0}] of plot(-template) '{1}' has the coordinate" +
					" system code '{2}' set which is invalid or unsupported," +
					" respectively." , plotMap.DrawIndex ,
					( (IPlotLibraryItem)plotMap.Parent ).Name , unsupportedCsCode ) )
		{
			// Name and draw index are read a second time here because the base call cannot hand
			// them back. A null plotMap, or a Parent that is not an IPlotLibraryItem, fails inside
			// the base argument first, before this line runs.
			CtorInit( ( (IPlotLibraryItem)plotMap.Parent ).Name , plotMap.DrawIndex ,
			          unsupportedCsCode );
		}

		/// <summary>Creates an instance of PlotMapCsUnsupportedException.</summary>
		public PlotMapCsUnsupportedException()
		{
			// Empty strings and zero stand for "not known" so the properties never return null for
			// this constructor.
			CtorInit( string.Empty , 0 , string.Empty );
		}
		/// <summary>
		///   Gets the drawing index of the unsupported DM map which has been attempted
		///   to be plotted.
		/// </summary>
		public Int64 MapDrawOrderIndex
		{
			// Zero for an instance built without a map, so callers cannot tell it from a real
			// index zero.
			get { return draworderIndex; }
		}
		/// <summary>
		///   Gets the name of the plot base in which the DM map description
		///   is configured. Please note that it is the base name of a plot or a plot
		///   template which is returned.
		/// </summary>
		public string PlotBaseName
		{
			// This is the name of the map's Parent cast to IPlotLibraryItem, not the name of the
			// map.
			get { return plotName; }
		}
		/// <summary>
		///   Gets the coordinate system code of the DM map.
		/// </summary>
		public string MapCsCode
		{
			// Holds the code exactly as passed in, including null, because the map constructor
			// does not normalize it.
			get { return csCode; }
		}
	}
}
