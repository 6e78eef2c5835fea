using System;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
	///   Indicates that during the plot process the intermediary dgn/dwg or the target
	///   output file can not be accessed at all - during or directly after its generation.
	/// </summary>
	 
	public class PlotOutputFileAccessException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotOutputFileAccessException.
		/// </summary>
		/// <param name="innerException">
		///   The inner exception that causes the one created.
		/// </param>
		public PlotOutputFileAccessException( System.Exception innerException )
			: base( innerException )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotOutputFileAccessException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotOutputFileAccessException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotOutputFileAccessException.
		/// </summary>
		public PlotOutputFileAccessException()
		{
		}
	}
}
