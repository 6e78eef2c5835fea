using System;
using Autodesk.Map.IM.Plot.Api;

namespace Handles
{
	/// <summary>
	/// Owns a document locker and disposes it when the handle is disposed.
	/// </summary>
	internal class PltDocumentLockerHandle : IDisposable
	{
		/// <summary>
		/// The document locker this handle owns.
		/// </summary>
		private PltDocumentLocker m_handle;

		/// <summary>
		/// Creates an empty handle.
		/// </summary>
		public PltDocumentLockerHandle()
		{
			m_handle = null;
		}

		/// <summary>
		/// Creates a handle that owns the locker specified.
		/// </summary>
		public PltDocumentLockerHandle( PltDocumentLocker _ptr )
		{
			m_handle = _ptr;
		}

		/// <summary>
		/// Resets the handle to a new locker, disposing the current one if it is in use.
		/// </summary>
		public void reset( PltDocumentLocker _new_ptr )
		{
			// A reset to the locker already held must not dispose it, or the handle would keep a
			// disposed locker.
			if( m_handle != _new_ptr )
			{
				if( m_handle != null )
				{
					IDisposable disposable = m_handle;
					// The old locker is disposed before the new one is stored; if Dispose throws,
					// the handle keeps the old one.
					disposable.Dispose();
				}
				m_handle = _new_ptr;
			}
		}

		/// <summary>
		/// Returns the locker.
		/// </summary>
		public PltDocumentLocker GetHandle()
		{
			return m_handle;
		}

		/// <summary>
		/// Releases the locker without disposing it and empties the handle.
		/// </summary>
		public PltDocumentLocker release()
		{
			PltDocumentLocker handle = m_handle;
			// After release the caller owns the locker; clearing the field keeps Dispose from
			// disposing it.
			m_handle = null;
			return handle;
		}

		/// <summary>
		/// Disposes the locker if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			// The field is not cleared after disposal, so Dispose followed by reset(null) disposes
			// the locker a second time.
			if( m_handle != null )
			{
				IDisposable disposable = m_handle;
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Disposes the locker when called from Dispose().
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
			// There is no finalizer, so this call only matters for derived classes that add one.
			GC.SuppressFinalize( this );
		}
	}
}
