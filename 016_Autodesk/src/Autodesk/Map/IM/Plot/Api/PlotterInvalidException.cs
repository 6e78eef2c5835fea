using System;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
	///   Indicates that the printer to be used can not be initialized.
	/// </summary>
	/// <remarks>
	///   This may be caused by changes to the OPTIMA Plotter Object, if the application
	///   used does not validly migrate it when upgrading the Plotter Object.
	/// </remarks>
	 
	public class PlotterInvalidException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotterInvalidException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotterInvalidException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotterInvalidException.
		/// </summary>
		public PlotterInvalidException()
		{
		}
	}
}
