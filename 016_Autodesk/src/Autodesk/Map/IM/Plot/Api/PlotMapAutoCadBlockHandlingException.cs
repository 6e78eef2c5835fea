using System;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that an exception has been occurred while (re)creating an AutoCAD block
	///   representation of the map content
	/// </summary>
	///
	/// <remarks>
	///   Volatile, it can be changed in future - do not use in customer assemblies!
	/// </remarks>
	 
	public class PlotMapAutoCadBlockHandlingException : PlotRuntimeException
	{
		/// <summary>
		///   Stores the draw order index of the corresponding map position
		/// </summary>
		private Int64 draworderIndex;
		
		/// <summary>
		///   Stores the plot name of the corresponding map position
		/// </summary>
		private string plotName;
	
		/// <summary>
		///   Initializes a new instance of the PlotMapAutoCadBlockHandlingException class.
		/// </summary>
		/// 
		/// <param name="draworderIndex">
		///   The draw order index of the corresponding map position.
		/// </param>
		/// 
		/// <param name="plotName">
		///   The base name of the plot or plot template.
		/// </param>
		public PlotMapAutoCadBlockHandlingException( Int64 draworderIndex, string plotName )
		{
			// The message-less base constructor is used, so Message carries no draw index or plot
			// name; callers must read the two properties instead.
			this.draworderIndex = draworderIndex;
			this.plotName = plotName;
		}
		
		/// <summary>
		///   Initializes an instance of the PlotMapAutoCadBlockHandlingException class.
		/// </summary>
		public PlotMapAutoCadBlockHandlingException()
			: base()
		{
		}
		
		/// <summary>
		///   Gets the drawing index of the DM map placeholder for the plot.
		/// </summary>
		public Int64 DrawOrderIndex
		{
			// Zero when the parameterless constructor was used, so zero does not prove a real draw
			// index.
			get { return draworderIndex; }
		}
		/// <summary>
		///   Gets the base name of the plot or plot template
		/// </summary>
		public string PlotName
		{
			// Null when the parameterless constructor was used.
			get { return plotName; }
		}
	}
}
