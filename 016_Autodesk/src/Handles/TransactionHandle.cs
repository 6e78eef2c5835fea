using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Handles
{
	/// <summary>
	/// Owns a database transaction and disposes it when the handle is disposed.
	/// </summary>
	internal class TransactionHandle : IDisposable
	{
		/// <summary>
		/// The transaction this handle owns.
		/// </summary>
		private Transaction m_handle;

		/// <summary>
		/// Creates an empty handle.
		/// </summary>
		public TransactionHandle()
		{
			m_handle = null;
		}

		/// <summary>
		/// Creates a handle that owns the transaction specified.
		/// </summary>
		public TransactionHandle( Transaction _ptr )
		{
			m_handle = _ptr;
		}

		/// <summary>
		/// Returns the transaction.
		/// </summary>
		public Transaction GetHandle()
		{
			return m_handle;
		}

		/// <summary>
		/// Gives member access to the transaction.
		/// </summary>
		public Transaction op_MemberSelection()
		{
			return m_handle;
		}

		/// <summary>
		/// Resets the handle to a new transaction, disposing the current one if it is in use.
		/// </summary>
		public void reset( Transaction _new_ptr )
		{
			// A reset to the transaction already held must not dispose it, or the handle would
			// keep a dead transaction.
			if( m_handle != _new_ptr )
			{
				if( m_handle != null )
				{
					// Disposing a transaction that was not committed aborts it, so a reset throws
					// away any uncommitted changes.
					m_handle.Dispose();
				}
				m_handle = _new_ptr;
			}
		}

		/// <summary>
		/// Releases the transaction without disposing it and empties the handle.
		/// </summary>
		public Transaction release()
		{
			Transaction handle = m_handle;
			// Clearing the field hands ownership to the caller and keeps Dispose from ending the
			// transaction.
			m_handle = null;
			return handle;
		}

		/// <summary>
		/// Disposes the transaction if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			// The field is not cleared, so calling Dispose twice disposes the transaction twice.
			if( m_handle != null )
			{
				m_handle.Dispose();
			}
		}

		/// <summary>
		/// Disposes the transaction when called from Dispose().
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
