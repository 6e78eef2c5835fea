namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Base of every error the plot API reports; the plot API's exception handler turns its subclasses into messages.
	/// </summary>
	public class PltApiException : System.Exception
	{
		public PltApiException()
		{
		}

		public PltApiException( string message )
			: base( message )
		{
		}

		public PltApiException( System.Exception innerException )
			: base( innerException.Message, innerException )
		{
		}
	}
}
