using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Handles
{
	/// <summary>
	/// Owns a symbol table enumerator and disposes it when the handle is disposed.
	/// </summary>
	internal class SymbolTableEnumeratorHandle : IDisposable
	{
		/// <summary>
		/// The enumerator this handle owns.
		/// </summary>
		private SymbolTableEnumerator m_handle;

		/// <summary>
		/// Creates a handle that owns the enumerator specified.
		/// </summary>
		public SymbolTableEnumeratorHandle( SymbolTableEnumerator _ptr )
		{
			// Ownership is taken over here; the enumerator is disposed with the handle unless
			// release is called first.
			m_handle = _ptr;
		}

		/// <summary>
		/// Returns the enumerator.
		/// </summary>
		public SymbolTableEnumerator GetHandle()
		{
			return m_handle;
		}

		/// <summary>
		/// Gives member access to the enumerator.
		/// </summary>
		public SymbolTableEnumerator op_MemberSelection()
		{
			// Returns the same reference as GetHandle; it is only valid until Dispose.
			return m_handle;
		}

		/// <summary>
		/// Releases the enumerator without disposing it and empties the handle.
		/// </summary>
		public SymbolTableEnumerator release()
		{
			SymbolTableEnumerator handle = m_handle;
			// Clearing the field hands ownership to the caller and keeps Dispose from disposing
			// it.
			m_handle = null;
			return handle;
		}

		/// <summary>
		/// Disposes the enumerator if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			if( m_handle != null )
			{
				// The field is not cleared afterwards, so a second Dispose disposes the enumerator
				// again.
				IDisposable disposable = m_handle;
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Disposes the enumerator when called from Dispose().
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
