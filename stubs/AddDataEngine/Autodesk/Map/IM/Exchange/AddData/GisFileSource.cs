// Stand-in for the add-data engine's file source: a spatial data, shape or SQLite file read through its provider.
using System;
using System.IO;
using Autodesk.Map.IM.Exchange.AddData.Framework;

namespace Autodesk.Map.IM.Exchange.AddData
{
    [SupportsMergeback]
    public class GisFileSource : FdoDataSource
    {
        /// <summary>Opens the file with the provider (by the file's extension when none is given) and reads its schema; false when that fails.</summary>
        public bool ValidateAndInitialize(string filePath, string providerName)
        {
            ConnectionInfo.ProviderName = providerName ?? ProviderOf(filePath);
            ConnectionInfo.ConnectionString = "File=" + filePath;
            ConnectionInfo.Connection = null;
            if (Description == null)
                Description = Path.GetFileName(filePath);
            try
            {
                return GetSchemaList().Count > 0;
            }
            catch (OSGeo.FDO.Common.Exception)
            {
                return false;
            }
        }

        private static string ProviderOf(string filePath)
        {
            switch (Path.GetExtension(filePath).ToLowerInvariant())
            {
                case ".sdf": return "OSGeo.SDF";
                case ".shp": return "OSGeo.SHP";
                case ".sqlite":
                case ".db": return "OSGeo.SQLite";
                default: throw new ArgumentException("No provider reads " + filePath);
            }
        }
    }
}
