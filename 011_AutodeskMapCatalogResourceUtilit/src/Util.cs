namespace Autodesk.Map.Catalog.Resource.Utility
{
    using System;
    using System.IO;

    /// <summary>
    /// File helpers of the metadata generator.
    /// </summary>
    public static class Util
    {
        private static readonly string[] RasterExtensions =
        {
            ".bmp", ".gif", ".jpg", ".jpeg", ".jp2", ".png", ".tif", ".tiff", ".ecw", ".sid",
            ".img", ".dem", ".bil", ".bip", ".bsq", ".dt0", ".dt1", ".dt2", ".cal", ".cit", ".pcx", ".tga"
        };

        /// <summary>
        /// Whether the file's extension is one of a raster image format.
        /// </summary>
        public static bool IsRasterFile(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            foreach (string rasterExtension in RasterExtensions)
            {
                if (String.Compare(extension, rasterExtension, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
