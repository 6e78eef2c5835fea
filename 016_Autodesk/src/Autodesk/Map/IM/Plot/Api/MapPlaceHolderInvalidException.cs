using System;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that a map place holder of a plot(-template) is not configured well enough to be rendered.
	/// </summary>
	public class MapPlaceHolderInvalidException : PlotDataInvalidException
	{
		private readonly string plotBaseName;

		private readonly Int64 draworderIndex;

		private readonly InvalidMapPlaceHolderConfigType invalidConfigType;

		public MapPlaceHolderInvalidException( IPlotMap plotMap, InvalidMapPlaceHolderConfigType invalidConfigType )
			: base( String.Format( "The map place holder with the draw order index [{0}] of plot(-template) '{1}' is invalid ({2}).",
			                       plotMap.DrawIndex, plotMap.Parent.Name, invalidConfigType ) )
		{
			this.plotBaseName = plotMap.Parent.Name;
			this.draworderIndex = plotMap.DrawIndex;
			this.invalidConfigType = invalidConfigType;
		}

		/// <summary>
		///   The name of the map's plot(-template).
		/// </summary>
		public string PlotBaseName
		{
			get { return plotBaseName; }
		}

		/// <summary>
		///   The draw order index of the map place holder.
		/// </summary>
		public Int64 DrawOrderIndex
		{
			get { return draworderIndex; }
		}

		/// <summary>
		///   The parts of the configuration that are invalid.
		/// </summary>
		public InvalidMapPlaceHolderConfigType InvalidConfigType
		{
			get { return invalidConfigType; }
		}
	}
}
