namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// Indicates the scale denominator is too large. TP resp. TB Engine or TL
    /// may not handle this.
    /// </summary>
    /// <remarks>Introduced in TB2016 SP2.</remarks>
    public class PlotScaleTooLargeException : PlotDataInvalidException
	{
		/// <summary>
		///   Creates an instance of PlotScaleTooLargeException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public PlotScaleTooLargeException( string message )
			: base( message )
		{
		}
		/// <summary>
		/// Creates an instance of PlotScaleTooLargeException.
		/// </summary>
		public PlotScaleTooLargeException()
		{
		}
	}
}
