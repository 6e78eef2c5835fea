namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the document that contains the topobase element specified can
	///   not been lookup in the TopoBase document collection, so it cannot be activated.
	/// </summary>
	
	public class DocumentNotUnselectableException : PlotRuntimeException
	{
		/// <summary>
		///   Creates a new instance of DocumentNotUnselectableException.
		/// </summary>
		/// 
		/// <param name="message">
		///   A message that describes the error that has occurred.
		/// </param>
		public DocumentNotUnselectableException( string message )
			: base( message )
		{
		}

		/// <summary>
		///   Creates a new instance of DocumentNotUnselectableException.
		/// </summary>
		public DocumentNotUnselectableException()
		{
		}
	}
}
