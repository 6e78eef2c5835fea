using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Holds a <see cref="PltSyncLock"/> for the time of a using block and releases it when disposed.
	/// </summary>
	internal sealed class SyncLockGuard : IDisposable
	{
		private PltSyncLock syncLock;

		public SyncLockGuard( PltSyncLock syncLock )
		{
			if( null == syncLock )
			{
				throw new ArgumentNullException( "syncLock" );
			}
			this.syncLock = syncLock;
		}

		public void Dispose()
		{
			// The lock is released once; a second Dispose does nothing.
			if( null != syncLock )
			{
				syncLock.Dispose();
				syncLock = null;
			}
		}
	}
}
