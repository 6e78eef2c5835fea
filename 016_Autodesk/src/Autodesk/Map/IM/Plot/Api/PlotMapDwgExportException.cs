using System;
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that a plot or plot template failed in exporting its DM map.
	/// </summary>
	/// 
	/// <remarks>
	///   Generally this exception is thrown when a plot is unable to export a DM map via
	///   Autodesk TopoBase. The result of this operation is normally Display Model
	///   graphics within a Map Drawing file. For developers this may ne useful for
	///   detecting whether a DM map or Display Model graphics failed to export, because
	///   this provides the associated OPTIMA resource :) .
	/// </remarks>
	 
	public class PlotMapDwgExportException : PlotProcessException
	{
		
		/// <summary>
		///   Stores the resource ID of the DM map which DMG could not be exported.
		/// </summary>
		private string dmMapResourceId;
		

		/// <summary>
		///   Creates an instance of PlotMapDwgExportException.
		/// </summary>
		/// 
		/// <param name="displayModelMap">
		///   The DM map which could not be gexported.
		/// </param>
		public PlotMapDwgExportException( IDisplayModelMap displayModelMap )
		{
			// Only this constructor rejects null; the parameterless one stands for the case where
			// no map is known.
			if( null == displayModelMap )
			{
				throw new ArgumentNullException( "displayModelMap" );
			}
			// Only the resource id is kept, not the map object, so the exception holds no
			// reference to the map.
			this.dmMapResourceId = displayModelMap.ResourceId;
		}
		
		/// <summary>
		///   Creates an instance of PlotMapDwgExportException.
		/// </summary>
		public PlotMapDwgExportException()
		{
			// Empty rather than null, so DmMapResourceId is null only when the map itself reported
			// a null ResourceId.
			dmMapResourceId = string.Empty;
		}
		
		/// <summary>
		///   If available this returns the DM map which DMG could not bee exported (property
		///   is read only).
		/// </summary>
		/// <remarks>
		///   There are only special cases when this property depicts <see
		///   langword="null" />, such as a DM map could not been connected from the
		///   corresponding plot.
		/// </remarks>
		public string DmMapResourceId
		{
			get { return dmMapResourceId; }
		}
	}
}
