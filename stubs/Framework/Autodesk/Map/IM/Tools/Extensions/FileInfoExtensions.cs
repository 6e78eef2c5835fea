// Stand-in for the framework's file extensions: whether a file may be read or written.
using System;
using System.IO;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class FileInfoExtensions
    {
        /// <summary>False when the file exists and cannot be opened for reading.</summary>
        public static bool IsReadable(this FileInfo file)
        {
            return CanOpen(file, FileAccess.Read);
        }

        /// <summary>False when the file exists and is read-only or cannot be opened for writing.</summary>
        public static bool IsWriteable(this FileInfo file)
        {
            file.Refresh();
            return !(file.Exists && file.IsReadOnly) && CanOpen(file, FileAccess.Write);
        }

        private static bool CanOpen(FileInfo file, FileAccess access)
        {
            file.Refresh();
            if (!file.Exists)
                return true;
            try
            {
                using (file.Open(FileMode.Open, access, FileShare.ReadWrite))
                    return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
