/*
 * Wraps a native feature-cancelled event-args object, reading the pointer held in UnmanagedObject
 * as that native type and handing it back for disposal.
 */
namespace Autodesk.Gis.Map.Platform.DataExchange
{
	public class FeatureCancelledEventArgs : FeatureEventArgs, IFeatureCancelledEventArgs
	{
		internal FeatureCancelledEventArgs(System.IntPtr unmanaged, bool autoDelete) : base(unmanaged, autoDelete)
		{
		}

		/// <summary>
		/// Passes a zero pointer without auto-delete, so GetImpObj then yields a null pointer.
		/// </summary>
		public FeatureCancelledEventArgs() : base(System.IntPtr.Zero, false)
		{
		}

		internal unsafe Autodesk.Gis.Map.Platform.DataExchange.AcDxDataExchangeFeatureCancelledEventArgs* GetImpObj()
		{
			return ((Autodesk.Gis.Map.Platform.DataExchange.AcDxDataExchangeFeatureCancelledEventArgs*)(UnmanagedObject.ToPointer()));
		}

		public override unsafe System.IntPtr GetDisposableObject()
		{
			return new System.IntPtr(GetImpObj());
		}
	}
}
