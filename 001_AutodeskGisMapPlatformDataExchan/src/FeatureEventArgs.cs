namespace Autodesk.Gis.Map.Platform.DataExchange
{
	/// <summary>
	/// Event arguments of a data exchange feature event, wrapping the native event object.
	/// </summary>
	public class FeatureEventArgs : System.EventArgs
	{
		protected FeatureEventArgs(System.IntPtr unmanaged, bool autoDelete)
		{
			UnmanagedObject = unmanaged;
			AutoDelete = autoDelete;
		}

		/// <summary>
		/// The native event object, zero when there is none.
		/// </summary>
		public System.IntPtr UnmanagedObject { get; }

		/// <summary>
		/// Whether these arguments own the native object.
		/// </summary>
		public bool AutoDelete { get; }

		/// <summary>
		/// The native object to release with these arguments.
		/// </summary>
		public virtual System.IntPtr GetDisposableObject()
		{
			return UnmanagedObject;
		}
	}
}
