namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// Arguments of the event raised when a feature is cancelled during data exchange.
	/// </summary>
	public interface IFeatureCancelledEventArgs
	{
	}
}
