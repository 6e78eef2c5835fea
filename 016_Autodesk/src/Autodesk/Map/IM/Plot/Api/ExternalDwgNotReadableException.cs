using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that either the referenced AutoCAD or STDFC/MapGuide external dwg or
	///   TP plot related file is corrupted.
	/// </summary>
	/// 
	/// <remarks>
	///   This situation may occur when Autodesk AutoCAD crashs during the save procedure,
	///   so the dwg is still accessible indicates a size greater than zero, however, can
	///   not be processed, as its not fully written. Moreover, obatining loosing of data
	///   can also occur when the corresponding drive has been corrupted. Last but not
	///   least this type of exception also occurs when relative paths to external
	///   references have been chosen in custom plot templates, files saved as DWG format
	///   Release 2000/LT2000 or are no longer existent and the template or profile has
	///   been moved therefore to a different location.
	/// </remarks>
	 
	public class ExternalDwgNotReadableException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of ExternalDwgNotReadableException.
		/// </summary>
		/// <param name="innerException">
		///   The inner exception that causes the one created.
		/// </param>
		public ExternalDwgNotReadableException( System.Exception innerException )
			: base( innerException )
		{
		}
		
		/// <summary>
		///   Creates an instance of ExternalDwgNotReadableException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public ExternalDwgNotReadableException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of ExternalDwgNotReadableException.
		/// </summary>
		public ExternalDwgNotReadableException()
		{
		}
	}
}
