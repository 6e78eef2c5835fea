namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the host application is not in its application context (a command is running).
	/// </summary>
	public class NotInApplicationContextException : PlotRuntimeException
	{
		public NotInApplicationContextException()
		{
		}

		public NotInApplicationContextException( string message )
			: base( message )
		{
		}

		public NotInApplicationContextException( System.Exception innerException )
			: base( innerException )
		{
		}
	}
}
