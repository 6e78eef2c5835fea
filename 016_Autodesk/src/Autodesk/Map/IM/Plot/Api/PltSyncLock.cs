using System;
using System.Threading;
namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// Encapsulate the known C# lock construct on a .NET Host based object into
    /// using-construct to reset the lock also in events, when an exception has been
    /// thrown.
    /// </summary>
	internal class PltSyncLock : IDisposable
	{
		#region ---------------------- Attributes ---------------------------------------

		/// <summary>
		/// Stores the objec which shall be "locked" by internal monitor.
		/// </summary>
        private object monitorObject;
		#endregion --------------------------------------------------------------END---Attributes---

		#region ---------------------- Constructors -------------------------------------
		/// <summary>
		/// Initializes a new instance of the PltSyncLock class.
		/// </summary>
		/// 
		/// <param name="monitorObject">
		///   If "locked" by internal monitor this object will be "locked".
		/// </param>
		public PltSyncLock(object monitorObject)
		{
			this.monitorObject = monitorObject;
            // The lock is taken in the constructor, so a using block holds it for its whole body.
            // Monitor locks are re-entrant per thread, and each Enter needs exactly one matching
            // Exit.
            Monitor.Enter(this.monitorObject);
		}
        #endregion

		#region --------------------- IDisposable implementation ------------------------

		/// <summary>
		///   Releases the monitor lock on the monitor object.
		/// </summary>
		private void DestroyShared()
	    {System.Threading.Monitor.Exit(monitorObject);}

		/// <summary>
		///   Custom implementation of Dispose method.
		///   
		///   <para>This Dispose is not called from a Finalize context but standard
		///   context, but as we work on a base class not implementing dispose as a stack
		///   based object yet, we should honour the fact that by using the Dispose
		///   method.</para>
		/// </summary>
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Only an explicit Dispose releases the monitor; without Dispose the lock is held
			// until the thread ends.
			if (disposing)
			{
				DestroyShared();
			}
		}
	    
		/// <summary>
		///   IDisposable implementations
		/// </summary>
		public void Dispose()
		{
            Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
