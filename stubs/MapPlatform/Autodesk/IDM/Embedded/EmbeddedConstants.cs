// Stand-in for the embedded drawing engine's constants: the per-session temporary folder its databases are unpacked to.
using System;
using System.Diagnostics;
using System.IO;

namespace Autodesk.IDM.Embedded
{
    public static class EmbeddedConstants
    {
        /// <summary>The temporary folder of this process, below the user's temp folder.</summary>
        private static string SessionTempPath
        {
            get { return Path.Combine(Path.GetTempPath(), "IDMEmbedded", Process.GetCurrentProcess().Id.ToString()); }
        }

        /// <summary>A path in the session folder for an unpacked copy of the given database file.</summary>
        public static string GetTempSqliteFileName(string fileName)
        {
            Directory.CreateDirectory(SessionTempPath);
            return Path.Combine(SessionTempPath, Path.GetFileName(fileName));
        }

        /// <summary>Deletes the session folder; false when it cannot be deleted.</summary>
        public static bool TryDeleteSessionTempPath()
        {
            try
            {
                if (Directory.Exists(SessionTempPath))
                    Directory.Delete(SessionTempPath, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
