using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that during the plot process, the plot or the plot template's
	///   intermediary file can not be accessed either during or direcly after it's
	///   generation.
	/// </summary>
	 
	public class TemporaryFileAccessException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of TemporaryFileAccessException.
		/// </summary>
		/// <param name="innerException">
		///   The inner exception that causes the one created.
		/// </param>
		public TemporaryFileAccessException( System.Exception innerException )
			: base( innerException )
		{
		}
		
		/// <summary>
		///   Creates an instance of TemporaryFileAccessException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public TemporaryFileAccessException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of TemporaryFileAccessException.
		/// </summary>
		public TemporaryFileAccessException()
		{
		}
	}
}
