using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Locks a drawing for the time of a using block: the plot API changes a drawing only while it holds
	///   such a lock. A locker that marks the drawing modified sets the drawing's unsaved-changes flag when it
	///   is released.
	/// </summary>
	public sealed class PltDocumentLocker : IDisposable
	{
		private Document document;

		private DocumentLock documentLock;

		private readonly bool markModified;

		public PltDocumentLocker( Document document )
			: this( document, true )
		{
		}

		public PltDocumentLocker( Document document, bool markModified )
			: this( document, markModified, true )
		{
		}

		/// <param name="document">The drawing to lock.</param>
		/// <param name="markModified">True to flag the drawing as changed when the lock is released.</param>
		/// <param name="writeLock">True for a write lock, false for a lock that only reads.</param>
		public PltDocumentLocker( Document document, bool markModified, bool writeLock )
		{
			if( null == document )
			{
				throw new ArgumentNullException( "document" );
			}
			// A closed drawing can not be locked any more.
			if( document.IsDisposed )
			{
				throw new DocumentNotLockableException();
			}
			this.document = document;
			this.markModified = markModified;
			documentLock = document.LockDocument( writeLock ? DocumentLockMode.Write : DocumentLockMode.Read, null, null, false );
		}

		public void Dispose()
		{
			if( null == documentLock )
			{
				return;
			}
			documentLock.Dispose();
			documentLock = null;
			if( markModified )
			{
				document.Database.Dbmod |= 1;
			}
			document = null;
		}
	}
}
