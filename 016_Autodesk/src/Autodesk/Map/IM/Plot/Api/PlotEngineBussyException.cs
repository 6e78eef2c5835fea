namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the plot engine is busy as it currently processes a plot.
	/// </summary>
	/// 
	/// <remarks>
	///   This exception will be thrown in multi threaded environments when the plot engine
	///   is asked to plot how while this engine currently is in plot process state.
	/// </remarks>
	
	public class PlotEngineBussyException : PlotEngineStateException
	{
		/// <summary>
		///   Creates an instance of PlotEngineBussyException.
		/// </summary>	/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotEngineBussyException( string message )
			: base( message )
		{
		}

		/// <summary>
		///   Creates an instance of PlotEngineBussyException.
		/// </summary>
		public PlotEngineBussyException()
		{
		}
	}
}
