using System;
using Autodesk.Map.IM.CoordinateSystem.API;

namespace Handles
{
	/// <summary>
	/// Owns a coordinate system collection and disposes it when the handle is disposed.
	/// </summary>
	internal class CoordinateSystemsHandle : IDisposable
	{
		/// <summary>
		/// The coordinate system collection this handle owns.
		/// </summary>
		private ICoordinateSystems m_handle;

		/// <summary>
		/// Creates a handle that owns the collection specified.
		/// </summary>
		public CoordinateSystemsHandle( ICoordinateSystems _ptr )
		{
			// Ownership is taken over here: once this handle is disposed, the collection must not
			// be used.
			m_handle = _ptr;
		}

		/// <summary>
		/// Gives member access to the collection.
		/// </summary>
		public ICoordinateSystems op_MemberSelection()
		{
			// The returned collection is still owned by the handle and is only valid until
			// Dispose.
			return m_handle;
		}

		/// <summary>
		/// Disposes the collection if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			// The field is not cleared afterwards, so a second Dispose disposes the collection
			// again.
			if( m_handle != null )
			{
				IDisposable disposable = m_handle;
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Disposes the collection when called from Dispose().
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if( disposing )
			{
				DestroyHandle();
			}
		}

		/// <summary>
		/// IDisposable implementation.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
	}
}
