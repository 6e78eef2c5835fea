namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// Native feature-cancelled event object; managed code only points at it.
	/// </summary>
	internal struct AcDxDataExchangeFeatureCancelledEventArgs
	{
	}
}
