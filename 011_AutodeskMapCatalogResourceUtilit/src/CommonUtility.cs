namespace Autodesk.Map.Catalog.Resource.Utility
{
    using System;

    /// <summary>
    /// Helpers shared by the metadata generator.
    /// </summary>
    public static class CommonUtility
    {
        /// <summary>
        /// Decimal digits kept when coordinate system values are written.
        /// </summary>
        public const int PRECISION = 6;

        /// <summary>
        /// UNC form of a path: a UNC path stays, a drive path becomes the drive's administrative
        /// share on this machine; any other path gives an empty string.
        /// </summary>
        public static string LocalPathToUNC(string localPath)
        {
            if (string.IsNullOrEmpty(localPath))
            {
                return string.Empty;
            }
            if (localPath.StartsWith(@"\\"))
            {
                return localPath;
            }
            if (localPath.Length > 2 && char.IsLetter(localPath[0]) && localPath[1] == ':' && (localPath[2] == '\\' || localPath[2] == '/'))
            {
                return @"\\" + Environment.MachineName + @"\" + localPath[0] + "$" + localPath.Substring(2).Replace('/', '\\');
            }
            return string.Empty;
        }
    }
}
