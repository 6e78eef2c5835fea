namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
	///   A plot (or plot template) has been attempted to copy the documents WKT code, into
	///   its plot base settings, however, the plot process of PLT itself is based on the
	///   CS guard (or TopoBase 8 and newer also completely legacy free ;-)), that does
	///   neither accept unmanaged WKT definitions nor UDF objects.
	/// </summary>
	 
	public class DocumentWktUnsupportedException : PlotProcessException
	{
		/// <summary>
		///   Creates an instance of DocumentWktUnsupportedException.
		/// </summary>
		public DocumentWktUnsupportedException()
		{
		}
	}
}
