using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot scale to be used is using a wrong data type, is not set at
	///   all or equals zero or is negative..
	/// </summary>
	 
	public class PlotScaleInvalidException : PlotDataInvalidException
	{
		/// <summary>
		///   Creates an instance of PlotScaleInvalidException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotScaleInvalidException( string message )
			: base( message )
		{
		}
		
		/// <summary>Creates an instance of PlotScaleInvalidException.</summary>
		public PlotScaleInvalidException()
		{
		}
	}
}
