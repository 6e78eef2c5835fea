using System;
using Autodesk.Map.IM.CoordinateSystem.API;

namespace Handles
{
	/// <summary>
	/// Owns a coordinate system and disposes it when the handle is disposed.
	/// </summary>
	internal class CoordinateSystemHandle : IDisposable
	{
		/// <summary>
		/// The coordinate system this handle owns.
		/// </summary>
		private ICoordinateSystem m_handle;

		/// <summary>
		/// Creates a handle that owns the coordinate system specified.
		/// </summary>
		public CoordinateSystemHandle( ICoordinateSystem _ptr )
		{
			// Ownership is taken over here: once this handle is disposed, the coordinate system
			// must not be used.
			m_handle = _ptr;
		}

		/// <summary>
		/// Gives member access to the coordinate system.
		/// </summary>
		public ICoordinateSystem op_MemberSelection()
		{
			// The returned object is still owned by the handle and is only valid until Dispose.
			return m_handle;
		}

		/// <summary>
		/// Disposes the coordinate system if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			// The field is not cleared afterwards, so a second Dispose disposes the object again.
			if( m_handle != null )
			{
				IDisposable disposable = m_handle;
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Disposes the coordinate system when called from Dispose().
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
