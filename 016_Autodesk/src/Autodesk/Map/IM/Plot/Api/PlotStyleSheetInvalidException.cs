using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot style sheet can not be used for plotting as it is not
	///   existing, empty or using a wrong data type.
	/// </summary>
	 
	public class PlotStyleSheetInvalidException : PlotDataInvalidException
	{
		/// <summary>
		///   Creates an instance of PlotStyleSheetInvalidException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotStyleSheetInvalidException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotStyleSheetInvalidException.
		/// </summary>
		public PlotStyleSheetInvalidException()
		{
		}
	}
}
