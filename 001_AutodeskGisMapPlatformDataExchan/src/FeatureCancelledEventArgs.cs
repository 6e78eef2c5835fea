namespace Autodesk.Gis.Map.Platform.DataExchange
{
	public class FeatureCancelledEventArgs : FeatureEventArgs, IFeatureCancelledEventArgs
	{
		internal FeatureCancelledEventArgs(System.IntPtr unmanaged, bool autoDelete) : base(unmanaged, autoDelete)
		{
		}

		/// <summary>
		/// Holds no native object and owns nothing, so GetImpObj yields a null pointer.
		/// </summary>
		public FeatureCancelledEventArgs() : base(System.IntPtr.Zero, false)
		{
		}

		internal unsafe Autodesk.Gis.Map.Platform.DataExchange.AcDxDataExchangeFeatureCancelledEventArgs* GetImpObj()
		{
			System.IntPtr runtimeResult;
			runtimeResult = UnmanagedObject;
			return ((Autodesk.Gis.Map.Platform.DataExchange.AcDxDataExchangeFeatureCancelledEventArgs*)((runtimeResult).ToPointer()));
		}

		/// <summary>
		/// Yields the same address as UnmanagedObject, via the typed pointer.
		/// </summary>
		public override unsafe System.IntPtr GetDisposableObject()
		{
			System.IntPtr runtimeResult;
			runtimeResult = new System.IntPtr(GetImpObj());
			return runtimeResult;
		}
	}
}
