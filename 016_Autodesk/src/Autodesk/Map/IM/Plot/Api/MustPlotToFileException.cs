namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot process is requested with an output target other than
	///   plotting to a file while this **is not yet supported**.
	/// </summary>
	/// 
	/// <remarks>
	///   As this feature is NOT yet available (the PLT engine can not handle it and will
	///   pop-up a system dialog instead) the application will throw a
	///   PlotNotAvailableException to prevent this or any other wrong action. But not
	///   using this would not lead to any major problems except the system dialog which
	///   would appear instead of waiting for the user input directly...For future
	///   compatibility it would also be a good thing to handle this exception already
	///   now.
	/// </remarks>
	 
	public class MustPlotToFileException : PlotConfigurationInvalidException
	{
		/// <summary>
		///   Creates an instance of MustPlotToFileException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public MustPlotToFileException( string message )
			: base( message )
		{
		}
		
		/// <summary>Creates an instance of MustPlotToFileException.</summary>
		public MustPlotToFileException()
		{
		}
	}
}
