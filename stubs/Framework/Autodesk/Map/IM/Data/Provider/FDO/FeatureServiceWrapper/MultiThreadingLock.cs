// Stand-in for the framework's feature service lock: one process-wide lock, held until disposed.
using System;
using System.Threading;

namespace Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper
{
    public sealed class MultiThreadingLock : IDisposable
    {
        private static readonly object global = new object();
        private bool held;

        private MultiThreadingLock()
        {
            Monitor.Enter(global);
            held = true;
        }

        /// <summary>Takes the global lock (re-entrant on the same thread); Dispose releases it.</summary>
        public static MultiThreadingLock LockGlobal() => new MultiThreadingLock();

        public void Dispose()
        {
            if (!held) return;
            held = false;
            Monitor.Exit(global);
        }
    }
}
