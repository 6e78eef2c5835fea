// Stand-in for the framework's local system connection manager: owns the process's local system connection.
using System;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.Sys
{
    public sealed class LocalSysConnectionManager : IDisposable
    {
        private static LocalSysConnectionManager instance;
        private SysConnection localSysConnection;

        public static LocalSysConnectionManager Instance
        {
            get { return instance ?? (instance = new LocalSysConnectionManager()); }
        }

        /// <summary>The local system connection; its document registry lives in memory.</summary>
        public SysConnection LocalSysConnection
        {
            get { return localSysConnection ?? (localSysConnection = new SysConnection(new SQLite { FileName = ":memory:" })); }
        }

        /// <summary>Closes the local connection; a later use makes a new one.</summary>
        public void Dispose()
        {
            localSysConnection?.Dispose();
            localSysConnection = null;
        }
    }
}
