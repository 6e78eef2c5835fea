// Stand-in for the framework's directory extensions: whether a folder's entries may be listed.
using System;
using System.IO;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>True when the folder exists and its entries can be listed.</summary>
        public static bool IsReadable(this DirectoryInfo directory)
        {
            directory.Refresh();
            if (!directory.Exists)
                return false;
            try
            {
                directory.EnumerateFileSystemInfos().GetEnumerator().MoveNext();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
