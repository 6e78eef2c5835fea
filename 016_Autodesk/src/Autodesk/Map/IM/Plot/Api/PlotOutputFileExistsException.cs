namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
	///   Indicates that a plot(-template) could not write the plot output and create the
	///   output file because such a file already exists at the target location.
	/// </summary>
	 
	public class PlotOutputFileExistsException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of PlotOutputFileExistsException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotOutputFileExistsException( string message )
			: base( message )
		{
		}
		
		/// <summary>
		///   Creates an instance of PlotOutputFileExistsException.
		/// </summary>
		public PlotOutputFileExistsException()
		{
		}
	}
}
