/*
 * Produces FGDC-style metadata values for catalog resources, either from a file path or from an
 * FDO vector connection passed in as an IntPtr. File-based helpers read the path's extension, the
 * file length and its Win32 version resource, and concatenate environment strings.
 * Connection-based helpers ask FdoUtil for the schema-to-class structure, per-class geometry
 * bitmasks and row counts, then wrap the results in generated metadata types such as spdoinfoType
 * and eainfoType. GetHorizontalCS turns a native coordinate-system pointer into a horizontal
 * system description and deletes that native object before returning. All members are static and
 * no call order is required between the public helpers.
 */
namespace Autodesk.Map.Catalog.Resource.Utility
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using Autodesk.Map.Metadata;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using System.IO;

    #endregion

    /// <summary>
    /// This class is the util class of auto-generate metadata.
    /// </summary>
    public class AutoGenUtil
    {

        #region Private fields

        /// <summary>
        /// Metres per unit, used only in the UTM branch of GetHorizontalCS to convert the fixed
        /// 500000 metre false easting into the projection's linear unit; metres leave it unchanged.
        /// </summary>
        private static double MeterUnitFactor = 1.0;
        /// <summary>
        /// Chosen when the coordinate-system name ends in "F" but not "IF"; dividing 500000 by it
        /// gives about 1640416.667.
        /// </summary>
        private static double FootUnitFactor = 0.3048006096012192;
        /// <summary>
        /// Chosen when the name ends in "IF"; dividing 500000 by it gives about 1640419.948.
        /// </summary>
        private static double InchFootUnitFactor = 0.3048;

        /// <summary>
        /// Bit flags tested with a bitwise AND against the geometry-type mask from FdoUtil, so one
        /// mask can carry several flags at once; the converters below give the point bit priority,
        /// then the line bit, then the polygon bit.
        /// </summary>
        private const int PointGeometryFlag = 1;
        private const int LineStringGeometryFlag = 2;
        private const int PolygonGeometryFlag = 4;

        #endregion

        #region Public methods

        /// <summary>
        /// Get current system user.
        /// </summary>
        /// <returns>System user.</returns>
        public static string GetCurrentSystemUser()
        {
            // Environment.UserName gives the account name the current thread runs under, without a
            // domain prefix.
            return System.Environment.UserName;
        }

        /// <summary>
        /// Get file edition.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>File edition.</returns>
        public static string GetFileEdition(string filePath)
        {
            // FileVersionInfo throws FileNotFoundException for a missing file, and FileVersion is
            // null when the file carries no version resource, so callers can receive null rather
            // than an empty string.
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath).FileVersion;
        }

        /// <summary>
        /// Get file description.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>File description.</returns>
        public static string GetFileDescription(string filePath)
        {
            // Same version resource as GetFileEdition; FileDescription is null when the resource
            // has no description entry.
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath).FileDescription;
        }

        /// <summary>
        /// Get presentation form from file, return empty string as default.
        /// </summary>
        /// <param name="filePath">File path to generate presentation form, return empty string if failed to generate.</param>
        public static string GetPresentationFormFromFile(string filePath)
        {
            // FileInfo.Extension keeps the leading dot, so each test below compares against
            // strings such as ".dwg"; a path with no extension yields an empty Extension and falls
            // through to the raster check and then to the empty-string default.
            FileInfo info = new FileInfo(filePath);
            
            // The branches run in order and the first match decides; passing true to
            // String.Compare ignores case, so "MAP.AGF" and "map.agf" both give "atlas".
            if (String.Compare(info.Extension, ".AGF", true) == 0 || 
                String.Compare(info.Extension, ".AN1", true) == 0 || 
                String.Compare(info.Extension, ".ANR", true) == 0 || 
                String.Compare(info.Extension, ".ATL", true) == 0)
            {
                return "atlas";
            }
            else if (String.Compare(info.Extension, ".mp3", true) == 0 || 
                String.Compare(info.Extension, ".mp2", true) == 0 || 
                String.Compare(info.Extension, ".aac", true) == 0 || 
                String.Compare(info.Extension, ".ac3", true) == 0 || 
                String.Compare(info.Extension, ".aif", true) == 0 || 
                String.Compare(info.Extension, ".aiff", true) == 0 || 
                String.Compare(info.Extension, ".ogg", true) == 0 || 
                String.Compare(info.Extension, ".ogm", true) == 0 || 
                String.Compare(info.Extension, ".ram", true) == 0 || 
                String.Compare(info.Extension, ".wav", true) == 0 || 
                String.Compare(info.Extension, ".wma", true) == 0)
            {
                return "audio";
            }
            else if (String.Compare(info.Extension, ".doc", true) == 0 || 
                String.Compare(info.Extension, ".txt", true) == 0 ||
                String.Compare(info.Extension, ".xml", true) == 0 ||
                String.Compare(info.Extension, ".csv", true) == 0)
            {
                return "document";
            }
            else if (String.Compare(info.Extension, ".dwg", true) == 0 || 
                String.Compare(info.Extension, ".layer", true) == 0 || 
                String.Compare(info.Extension, ".FSD", true) == 0)
            {
                return "map";
            }
            else if (Util.IsRasterFile(filePath))
            {
                return "raster digital data";
            }
            else if (String.Compare(info.Extension, ".xls", true) == 0)
            {
                return "spreadsheet";
            }
            else if (String.Compare(info.Extension, ".SDF", true) == 0 ||
                String.Compare(info.Extension, ".SHP", true) == 0)
            {
                return "vector digital data";
            }
            else if (String.Compare(info.Extension, ".asf", true) == 0 || 
                String.Compare(info.Extension, ".avi", true) == 0 || 
                String.Compare(info.Extension, ".divx", true) == 0 || 
                String.Compare(info.Extension, ".dv", true) == 0 || 
                String.Compare(info.Extension, ".m1v", true) == 0 || 
                String.Compare(info.Extension, ".m2p", true) == 0 || 
                String.Compare(info.Extension, ".m2v", true) == 0 || 
                String.Compare(info.Extension, ".mov", true) == 0 || 
                String.Compare(info.Extension, ".moov", true) == 0 || 
                String.Compare(info.Extension, ".mpa", true) == 0 || 
                String.Compare(info.Extension, ".mpg", true) == 0 || 
                String.Compare(info.Extension, ".mpeg", true) == 0 || 
                String.Compare(info.Extension, ".mp1", true) == 0 || 
                String.Compare(info.Extension, ".mp2", true) == 0 || 
                String.Compare(info.Extension, ".mp3", true) == 0 || 
                String.Compare(info.Extension, ".mp4", true) == 0 || 
                String.Compare(info.Extension, ".mpv", true) == 0 || 
                String.Compare(info.Extension, ".omf", true) == 0 || 
                String.Compare(info.Extension, ".qt", true) == 0 || 
                String.Compare(info.Extension, ".rm", true) == 0 || 
                String.Compare(info.Extension, ".swf", true) == 0 || 
                String.Compare(info.Extension, ".vob", true) == 0 || 
                String.Compare(info.Extension, ".wmv", true) == 0)
            {
                return "video";
            }
            else
            {
                // An unrecognised extension gives an empty string, which callers can treat as "no
                // presentation form".
                return string.Empty;
            }
        }

        /// <summary>
        /// Get online link from file path, return empty string if failed to generate.
        /// For example: \\server\path\xxx.xxx.
        /// </summary>
        /// <param name="filePath">File Path.</param>
        /// <returns>Online link.</returns>
        public static string GetOnlineLinkFromFile(string filePath)
        {
            // Get the UNC path to server.
            return CommonUtility.LocalPathToUNC(filePath);
        }

        /// <summary>
        /// Get native environment.
        /// For example: Win32NT(Build 2600)Service Pack 2;AutoCAD Map 3D 
        /// </summary>
        /// <returns>Native environment.</returns>
        public static string GetNativeEnvironment()
        {
            // Only the build number of the OS version is reported; for example a Win32NT platform
            // with build 7601 and service pack text "Service Pack 1" yields "Win32NT(Build
            // 7601)Service Pack 1;AutoCAD Map 3D ", trailing space included.
            int build = Environment.OSVersion.Version.Build;
            return Environment.OSVersion.Platform.ToString() + "(Build " + build.ToString() + ")" + Environment.OSVersion.ServicePack + ";" + "AutoCAD Map 3D ";
        }

        /// <summary>
        /// Get format name from file path, return SDTS as default.
        /// </summary>
        /// <param name="filePath">File Path.</param>
        /// <returns>Format Name.</returns>
        public static string GetFormatNameFromFile(string filePath)
        {
            // Extension matching is case-insensitive and the first matching branch wins; when no
            // branch matches, including a path with no extension, the method returns "SDTS".
            FileInfo fileInfo = new FileInfo(filePath);
            if (String.Compare(fileInfo.Extension, ".arc", true) == 0)
            {
                return "ARCE";
            }
            else if (String.Compare(fileInfo.Extension, ".txt", true) == 0)
            {
                return "ASCII";
            }
            else if (String.Compare(fileInfo.Extension, ".bil", true) == 0 || 
                String.Compare(fileInfo.Extension, ".hdr", true) == 0 || 
                String.Compare(fileInfo.Extension, ".blw", true) == 0)
            {
                // Three different extensions all report the same "BIL" format name.
                return "BIL";
            }
            else if (String.Compare(fileInfo.Extension, ".bip", true) == 0)
            {
                return "BIP";
            }
            else if (String.Compare(fileInfo.Extension, ".bsq", true) == 0)
            {
                return "BSQ";
            }
            else if (String.Compare(fileInfo.Extension, ".cdf", true) == 0)
            {
                return "CDF";
            }
            else if (String.Compare(fileInfo.Extension, ".cff", true) == 0)
            {
                return "CFF";
            }
            else if (String.Compare(fileInfo.Extension, ".dem", true) == 0)
            {
                return "DEM";
            }
            else if (String.Compare(fileInfo.Extension, ".dgn", true) == 0)
            {
                return "DGN";
            }
            else if (String.Compare(fileInfo.Extension, ".dlg", true) == 0)
            {
                return "DLG";
            }
            else if (String.Compare(fileInfo.Extension, ".dted", true) == 0 || 
                String.Compare(fileInfo.Extension, ".dt0", true) == 0 || 
                String.Compare(fileInfo.Extension, ".dt1", true) == 0 || 
                String.Compare(fileInfo.Extension, ".dt2", true) == 0)
            {
                // All four DTED-style extensions listed here map to one format name.
                return "DTED";
            }
            else if (String.Compare(fileInfo.Extension, ".dwg", true) == 0)
            {
                return "DWG";
            }
            else if (String.Compare(fileInfo.Extension, ".dxf", true) == 0)
            {
                return "DXF";
            }
            else if (String.Compare(fileInfo.Extension, ".rrd", true) == 0)
            {
                return "ERDAS";
            }
            else if (String.Compare(fileInfo.Extension, ".hdf", true) == 0)
            {
                return "HDF";
            }
            else if (String.Compare(fileInfo.Extension, ".dgn", true) == 0)
            {
                return "IGDS";
            }
            else if (String.Compare(fileInfo.Extension, ".iges", true) == 0)
            {
                return "IGES";
            }
            else if (String.Compare(fileInfo.Extension, ".netcdf", true) == 0 || 
                String.Compare(fileInfo.Extension, ".cdf", true) == 0)
            {
                return "netCDF";
            }
            else if (String.Compare(fileInfo.Extension, ".nitf", true) == 0)
            {
                return "NITF";
            }
            else if (String.Compare(fileInfo.Extension, ".rpf", true) == 0)
            {
                return "RPF";
            }
            else if (String.Compare(fileInfo.Extension, ".rvc", true) == 0)
            {
                return "RVC";
            }
            else if (String.Compare(fileInfo.Extension, ".rvf", true) == 0)
            {
                return "RVF";
            }
            else if (String.Compare(fileInfo.Extension, ".sif", true) == 0)
            {
                return "SIF";
            }
            else if (String.Compare(fileInfo.Extension, ".slf", true) == 0)
            {
                return "SLF";
            }
            else if (String.Compare(fileInfo.Extension, ".tiff", true) == 0 || 
                String.Compare(fileInfo.Extension, ".tif", true) == 0)
            {
                // Both the three- and four-letter TIFF extensions map to "TIFF".
                return "TIFF";
            }
            else if (String.Compare(fileInfo.Extension, ".vpf", true) == 0)
            {
                return "VPF";
            }
            else
            {
                // Any extension not listed above, for example ".png", ends here and is reported as
                // "SDTS".
                return "SDTS";
            }
        }

        /// <summary>
        /// Get file size in megabytes.
        /// </summary>
        /// <param name="filePath">File path.</param>
        /// <returns>File size.</returns>
        public static string GetFileSize(string filePath)
        {
            // Only the culture object built on the next line is used for formatting the size.
            CultureInfo CurrentCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is built from the current culture's name, so the decimal separator
            // follows the user's locale, for example "2.5" in en-US and "2,5" in de-DE.
            CultureInfo culture = new CultureInfo(System.Globalization.CultureInfo.CurrentCulture.ToString());
            // FileInfo does not touch the disk here; reading Length below throws
            // FileNotFoundException if the file does not exist.
            FileInfo inputFile = new FileInfo(filePath);

            if (inputFile != null)
            {
                // Size is divided by 1,000,000, not 1,048,576, so a 2,500,000-byte file reports
                // 2.5.
                double length = ((double)inputFile.Length) / 1000000.0;
                // The "g" format prints the shortest general form, so whole values have no decimal
                // part, for example exactly 3,000,000 bytes gives "3".
                return length.ToString("g", culture.NumberFormat);
            }
            else
            {
                return (0.0).ToString("g", culture.NumberFormat);
            }
        }

        /// <summary>
        /// Get spatial data organization info from vector data resrouce.
        /// </summary>
        /// <param name="conn">FDO IConnection pointer.</param>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="featureClassName">Feature class name.</param>
        /// <returns>Spatial data organization info.</returns>
        public static spdoinfoType GetSpatialDataOrganizationFromVectorFeatureClass(IntPtr conn, string schemaName, string featureClassName)
        {
            // Fills the two parts of the spatial organization for one feature class; each helper
            // queries FdoUtil on its own, so the connection is read twice.
            spdoinfoType spdoinfo = new spdoinfoType();
            spdoinfo.direct = GetDirectSpatialReference(conn, schemaName, featureClassName);
            spdoinfo.Item = GetPointAndVectorObject(conn, schemaName, featureClassName);
            return spdoinfo;
        }

        /// <summary>
        /// Get spatial data organization info from vector data connection.
        /// </summary>
        /// <param name="conn">FDO IConnection pointer.</param>
        /// <returns>Spatial data organization info.</returns>
        public static spdoinfoType GetSpatialDataOrganizationFromVectorConnection(IntPtr conn)
        {
            // Connection-wide variant: the direct reference comes from the connection's overall
            // geometry mask, while Item lists one entry per feature class in every schema.
            spdoinfoType spdoinfo = new spdoinfoType();
            spdoinfo.direct = GetDirectSpatialReference(conn);
            spdoinfo.Item = GetPointAndVectorObject(conn);
            return spdoinfo;
        }

        /// <summary>
        /// Get entity attribute info from feature class connection.
        /// </summary>
        /// <param name="conn">FDO IConnection pointer.</param>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="featureClassName">Feature class name.</param>
        /// <returns>Entity attribute info.</returns>
        public static eainfoType GetEntityFromFeatureClass(IntPtr conn, string schemaName, string featureClassName)
        {
            // The result always holds exactly one detailed entry, for the named schema and class.
            eainfoType eainfo = new eainfoType();
            eainfo.Items = new detailedType[1];
            eainfo.Items[0] = FdoUtil.GetEntityFromFeatureClass(conn, schemaName, featureClassName);
            return eainfo;
        }

        /// <summary>
        /// Get multiple entity attribute info from FDO connection.
        /// </summary>
        /// <param name="conn">FDO IConnection pointer.</param>
        /// <returns>Entity attribute info.</returns>
        public static eainfoType GetEntityFromConnection(IntPtr conn)
        {
            // The dictionary maps each schema name to its feature class names; its order decides
            // the order of Items in the result.
            Dictionary<string, List<string>> allStructure = FdoUtil.GetStructure(conn);

            // Get all the schema name.
            string[] schemas = new string[allStructure.Count];
            // Copying the keys to an array lets the loop address schemas by index and look each
            // one up again in the dictionary.
            allStructure.Keys.CopyTo(schemas, 0);

            // Traversal all the schema.
            List<List<string>> schemaClassNames = new List<List<string>>();
            // Flattens the schema-to-classes map into [schema, class] pairs; for example {"S1":
            // ["A","B"], "S2": ["C"]} becomes (S1,A), (S1,B), (S2,C).
            for (int i = 0; i < allStructure.Count; i++)
            {
                List<string> featureClasses = allStructure[schemas[i]];
                for (int j = 0; j < featureClasses.Count; j++)
                {
                    List<string> schemaClassName = new List<string>();
                    schemaClassName.Add(schemas[i]);
                    schemaClassName.Add(featureClasses[j]);
                    schemaClassNames.Add(schemaClassName);
                }
            }

            // Traversal all the feature class.
            eainfoType eainfo = new eainfoType();
            // Items is sized to the number of pairs, so the three pairs above give three detailed
            // entries, and an empty structure gives an empty array rather than null.
            eainfo.Items = new detailedType[schemaClassNames.Count];
            for (int i = 0; i < schemaClassNames.Count; i++)
            {
                // Index 0 of each pair is the schema and index 1 the class, matching the order in
                // which they were added above.
                eainfo.Items[i] = FdoUtil.GetEntityFromFeatureClass(conn, schemaClassNames[i][0], schemaClassNames[i][1]);
            }

            return eainfo;
        }

        /// <summary>
        /// Builds the metadata fields that need no spatial data: the resource's display name, the
        /// environment string and fixed standard values, keyed by the element names shown; the
        /// dictionary is new on each call, so Add cannot hit a duplicate key.
        /// </summary>
        public static Dictionary<string, object> GetNonSpatialResourceAttributes(Resource resource)
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("title", resource.DisplayName);
            attributes.Add("native", GetNativeEnvironment());
            DateTime now = DateTime.Now;
            // DateTime.ToString with no format uses the current culture's short date and long time
            // pattern, so the stored text differs between locales.
            attributes.Add("metd", now.ToString());
            attributes.Add("metstdn", "FGDC Content Standards for Digital Geospatial Metadata");
            attributes.Add("metstdv", "FGDC-STD-001-1998");
            attributes.Add("mettc", "local time");

            return attributes;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Describes a native coordinate system as a horizsysType: a geographic entry when the
        /// category contains "LL", otherwise a planar entry, plus geodetic datum data in both
        /// cases; it frees cs at the end, so the caller hands over ownership of the pointer and
        /// must not use it after the call.
        /// </summary>
        private unsafe static horizsysType GetHorizontalCS(CSUtil* cs)
        {
            horizsysType horizsys = new horizsysType();
            // The native call returns a character pointer that new string copies into managed
            // memory; every later category test works on this copy.
            string projectionCategory = new string(Module1.GetProjectionCategory(cs));

            // Latitude and longitude.
            if (projectionCategory.Contains("LL"))
            {
                // Items always holds one element, either a geographic or a planar description.
                horizsys.Items = new object[1];
                geographType geogcs = new geographType();
                horizsys.Items[0] = geogcs;
                // Resolutions and every other numeric value in this method are rounded to
                // CommonUtility.PRECISION decimal places before being stored.
                geogcs.latres = Math.Round(Module1.GetLatitudeResolution(cs), CommonUtility.PRECISION);
                geogcs.longres = Math.Round(Module1.GetLongitudeResolution(cs), CommonUtility.PRECISION);
                // Only the five unit codes tested below set geogunit; any other code leaves it
                // unset.
                int measure = Module1.GetUnitCode(cs);
                if (measure == 1001)
                {
                    geogcs.geogunit = "Decimal degrees";
                }
                else if (measure == 1002)
                {
                    geogcs.geogunit = "Grads";
                }
                else if (measure == 1006)
                {
                    geogcs.geogunit = "Decimal minutes";
                }
                else if (measure == 1007)
                {
                    geogcs.geogunit = "Radians";
                }
                else if (measure == 1008)
                {
                    geogcs.geogunit = "Decimal seconds";
                }
            }
            else // Plane rectangled.
            {
                // Non-geographic systems are described as planar; which projection object fills
                // planar.Item depends on the first matching test in the chain below.
                horizsys.Items = new object[1];
                planarType planar = new planarType();
                horizsys.Items[0] = planar;

                // The chain mixes case-insensitive category-name tests with tests on this numeric
                // projection code, evaluated in source order; when nothing matches, planar.Item
                // stays unset but planci is still filled in after the chain.
                int type = Module1.GetProjectionCode(cs);
                if (string.Compare(projectionCategory, "AE", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Albers Conical Equal Area";
                    albersType albers = new albersType();
                    mapproj.Item = albers;
                    albers.stdparll = new double[2];
                    // Parameters 1 and 2 of the native system are stored as the two standard
                    // parallels.
                    albers.stdparll[0] = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    albers.stdparll[1] = Math.Round(Module1.GetParameter(cs, 2), CommonUtility.PRECISION);
                    albers.longcm = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    albers.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    albers.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    albers.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "AZMED", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Azimuthal Equidistant";
                    azimequiType azimequi = new azimequiType();
                    mapproj.Item = azimequi;
                    azimequi.longcm = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    azimequi.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    azimequi.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    azimequi.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 12)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Equidistant Conic";
                    equiconType equicon = new equiconType();
                    mapproj.Item = equicon;
                    equicon.stdparll = new double[2];
                    equicon.stdparll[0] = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    equicon.stdparll[1] = Math.Round(Module1.GetParameter(cs, 2), CommonUtility.PRECISION);
                    equicon.longcm = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    equicon.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    equicon.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    equicon.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "EDCYL", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Equirectangular";
                    equirectType equirect = new equirectType();
                    mapproj.Item = equirect;
                    // Both stdparll and longcm are read from parameter 1 in this branch.
                    equirect.stdparll = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    equirect.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    equirect.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    equirect.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 19)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Gnomonic";
                    gnomonicType gnomonic = new gnomonicType();
                    mapproj.Item = gnomonic;
                    gnomonic.longpc = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    gnomonic.latprjc = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    gnomonic.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    gnomonic.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "AZMEA", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Lambert Azimuthal Equal Area";
                    lambertaType lambertA = new lambertaType();
                    mapproj.Item = lambertA;
                    // In this branch the projection-centre longitude comes from parameter 1 rather
                    // than from GetOriginLongitude.
                    lambertA.longpc = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    lambertA.latprjc = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    lambertA.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    lambertA.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "LM", true) == 0 || 
                    string.Compare(projectionCategory, "LM1SP", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Lambert Conformal Conic";
                    lambertcType lambertC = new lambertcType();
                    mapproj.Item = lambertC;
                    lambertC.stdparll = new double[2];
                    lambertC.stdparll[0] = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    lambertC.stdparll[1] = Math.Round(Module1.GetParameter(cs, 2), CommonUtility.PRECISION);
                    lambertC.longcm = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    lambertC.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    lambertC.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    lambertC.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "MRCAT", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Mercator";
                    mercatorType mecator = new mercatorType();
                    mapproj.Item = mecator;
                    // mercatorType holds one choice value in Item; ItemElementName names which
                    // element that value stands for, and here it marks Item as a standard parallel
                    // taken from parameter 2.
                    mecator.ItemElementName = ItemChoiceType.stdparll;
                    mecator.Item = Math.Round(Module1.GetParameter(cs, 2), CommonUtility.PRECISION);
                    mecator.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    mecator.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    mecator.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 49)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Mercator";
                    mercatorType mercator = new mercatorType();
                    mapproj.Item = mercator;
                    // Same Mercator output as the category branch above, but Item now holds the
                    // scale factor and the central meridian is fixed at 0.
                    mercator.ItemElementName = ItemChoiceType.sfctrmer;
                    mercator.Item = Math.Round(Module1.GetScaleFactor(cs), CommonUtility.PRECISION);
                    mercator.longcm = 0.0;
                    mercator.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    mercator.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 15)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Modified Stereographic for Alaska";
                    modsakType modsab = new modsakType();
                    mapproj.Item = modsab;
                    modsab.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    modsab.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "MILLER", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Miller Cylindrical";
                    millerType miller = new millerType();
                    mapproj.Item = miller;
                    miller.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    miller.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    miller.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "HOM1XY", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Oblique Mercator";
                    obqmercType obqmerc = new obqmercType();
                    mapproj.Item = obqmerc;
                    // Parameter 3 fills obqmerc's choice Item and parameter 2 the
                    // projection-origin latitude.
                    obqmerc.Item = Math.Round(Module1.GetParameter(cs, 3), CommonUtility.PRECISION);
                    obqmerc.latprjo = Math.Round(Module1.GetParameter(cs, 2), CommonUtility.PRECISION);
                    obqmerc.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    obqmerc.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 18)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Orthographic";
                    orthogrType orthogr = new orthogrType(); 
                    mapproj.Item = orthogr;
                    // Projection-centre longitude and latitude are fixed at 0 here, not read from
                    // the native system.
                    orthogr.longpc = 0.0;
                    orthogr.latprjc = 0.0;
                    orthogr.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    orthogr.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 53)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Polar Stereographic";
                    polarstType polarst = new polarstType();
                    mapproj.Item = polarst;
                    polarst.svlong = 0.0;
                    // The choice value is fixed at 0 and tagged as a standard parallel; code 33
                    // below uses the same type with a scale factor instead.
                    polarst.Item = 0.0;
                    polarst.ItemElementName = ItemChoiceType1.stdparll;
                    polarst.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    polarst.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 33)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Polar Stereographic";
                    polarstType polarst = new polarstType();
                    mapproj.Item = polarst;
                    polarst.svlong = 0.0;
                    // For code 33 the choice Item is the native scale factor, tagged sfprjorg.
                    polarst.Item = Math.Round(Module1.GetScaleFactor(cs), CommonUtility.PRECISION);
                    polarst.ItemElementName = ItemChoiceType1.sfprjorg;
                    polarst.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    polarst.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "PLYCN", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Polyconic";
                    polyconType polycon = new polyconType();
                    mapproj.Item = polycon;
                    polycon.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    polycon.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    polycon.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    polycon.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "ROBINSON", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Robinson";
                    robinsonType robinson = new robinsonType();
                    mapproj.Item = robinson;
                    robinson.longpc = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    robinson.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    robinson.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "SINUS", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Sinusoidal";
                    sinusoidType sinusoid = new sinusoidType();
                    mapproj.Item = sinusoid;
                    sinusoid.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    sinusoid.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    sinusoid.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (type == 34)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Space Oblique Mercator (Landsat)";
                    spaceobqType spaceobq = new spaceobqType();
                    mapproj.Item = spaceobq;
                    // landsat and pathnum are stored as the fixed text "0".
                    spaceobq.landsat = "0";
                    spaceobq.pathnum = "0";
                    spaceobq.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    spaceobq.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "OSTERO", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Stereographic";
                    stereoType stereo = new stereoType();
                    mapproj.Item = stereo;
                    stereo.longpc = Math.Round(Module1.GetOriginLongitude(cs), CommonUtility.PRECISION);
                    stereo.latprjc = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    stereo.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    stereo.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "TM", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "Transverse Mercator";
                    transmerType transmer = new transmerType();
                    mapproj.Item = transmer;            
                    // The scale factor comes from GetScaleFactor and the central meridian from
                    // parameter 1.
                    transmer.sfctrmer = Math.Round(Module1.GetScaleFactor(cs), CommonUtility.PRECISION);
                    transmer.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    transmer.latprjo = Math.Round(Module1.GetOriginLatitude(cs), CommonUtility.PRECISION);
                    transmer.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    transmer.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "VDGRNTN", true) == 0)
                {
                    mapprojType mapproj = new mapprojType();
                    planar.Item = mapproj;
                    mapproj.mapprojn = "van der Grinten";
                    vdgrinType vdgrin = new vdgrinType();
                    mapproj.Item = vdgrin;
                    vdgrin.longcm = Math.Round(Module1.GetParameter(cs, 1), CommonUtility.PRECISION);
                    vdgrin.feast = Math.Round(Module1.GetFalseEasting(cs), CommonUtility.PRECISION);
                    vdgrin.fnorth = Math.Round(Module1.GetFalseNorthing(cs), CommonUtility.PRECISION);
                }
                else if (string.Compare(projectionCategory, "UTM", true) == 0)
                {
                    // UTM is described as a grid system rather than a map projection, so
                    // planar.Item holds a gridsysType here.
                    gridsysType gridsys = new gridsysType();
                    planar.Item = gridsys;
                    gridsys.gridsysn = "Universal Transverse Mercator";
                    utmType utm = new utmType();
                    gridsys.Item = utm;
                    // Convert.ToString on a double formats with the current culture; a whole zone
                    // such as 33.0 becomes "33".
                    utm.utmzone = Convert.ToString(Module1.GetParameter(cs, 1));
                    utm.transmer = new transmerType();
                    // The scale factor is the fixed UTM value, not read from the native system.
                    utm.transmer.sfctrmer = 0.9996;
                    // Central meridian is derived from the zone as zone × 6 − 183; for example
                    // zone 33 gives 33 × 6 − 183 = 15, and zone 10 gives −123.
                    utm.transmer.longcm = Math.Round(Module1.GetParameter(cs, 1) * 6 - 183, CommonUtility.PRECISION);
                    utm.transmer.latprjo = 0.0;
                    // Default unit is metres; the name suffix tests below can switch it to one of
                    // the two foot factors.
                    double unitFactor = MeterUnitFactor;
                    string planci = new string(Module1.GetName(cs));
                    // The "IF" test must come before the "F" test, because every name ending in
                    // "IF" also ends in "F".
                    if (planci.EndsWith("IF"))
                    {
                        unitFactor = InchFootUnitFactor;
                    }
                    else if (planci.EndsWith("F"))
                    {
                        unitFactor = FootUnitFactor;
                    }
                    // Expresses the 500000 metre false easting in the system's unit: 500000 in
                    // metres, about 1640416.667 with FootUnitFactor and about 1640419.948 with
                    // InchFootUnitFactor.
                    utm.transmer.feast = Math.Round(500000.0 / unitFactor, CommonUtility.PRECISION);

                    double fnorth;
                    // Parameter 2 picks the false northing: zero or positive gives 0, negative
                    // gives 10,000,000.
                    if (Module1.GetParameter(cs, 2) >= 0)
                    {
                        fnorth = 0.0;
                    }
                    else
                    {
                        fnorth = 10000000.0;
                    }
                    utm.transmer.fnorth = fnorth;
                }

                // planci
                planar.planci = new planciType();                
                // planci is set for every planar system, whichever projection branch matched or
                // none did; the unit name is mapped to one of three fixed labels.
                planar.planci.plandu = ConvertToFGDCUnit(new string(Module1.GetUnit(cs)));
            }

            // Set geodetic info.
            horizsys.geodetic = new geodeticType();
            // Datum and ellipsoid names are copied from native character pointers, as the category
            // was.
            horizsys.geodetic.horizdn = new string(Module1.GetDatum(cs));
            horizsys.geodetic.ellips = new string(Module1.GetEllipsoid(cs));
            horizsys.geodetic.semiaxis = Math.Round(Module1.GetSemiMajorAxis(cs), CommonUtility.PRECISION);
            // The inverse flattening is stored; for example a flattening of 1/298.257223563 gives
            // 298.257223563, and a flattening of zero gives positive infinity because this is
            // floating-point division.
            horizsys.geodetic.denflat = Math.Round(1.0 / Module1.GetFlattening(cs), CommonUtility.PRECISION);

            // Clears and deletes the native object once every value has been read; the earlier
            // native calls all dereference cs, so this must stay last.
            if (cs != null)
            {
                Module1.ClearCSUtil(cs);
                Module1.delete(cs);
            }

            return horizsys;
        }

        /// <summary>
        /// Get direct spatial reference info.
        /// </summary>
        /// <param name="conn">FDO connection.</param>
        /// <returns>Direct spatial reference.</returns>
        private static string GetDirectSpatialReference(IntPtr conn)
        {
            // Uses the connection-wide geometry mask from FdoUtil, not a single feature class.
            return ConvertGeometryTypeToDirectSpatialReference(FdoUtil.GetGeometryType(conn));
        }

        /// <summary>
        /// Get direct spatial reference info.
        /// </summary>
        /// <param name="conn">FDO connection.</param>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="featureClassName">Feature class name.</param>
        /// <returns>Direct spatial reference.</returns>
        private static string GetDirectSpatialReference(IntPtr conn, string schemaName, string featureClassName)
        {
            // Uses the geometry mask of the named feature class only.
            return ConvertGeometryTypeToDirectSpatialReference(FdoUtil.GetGeometryType(conn, schemaName, featureClassName));
        }

        /// <summary>
        /// Get point and vector object list organized by FDO structure.
        /// </summary>
        /// <param name="conn">FDO connection.</param>
        /// <returns>Point and vector object list.</returns>
        private static ptvctinfType GetPointAndVectorObject(IntPtr conn)
        {
            // Same schema-to-classes structure as in GetEntityFromConnection, enumerated in the
            // dictionary's order.
            Dictionary<string, List<string>> allStructure = FdoUtil.GetStructure(conn);

            // Get all the schema name.
            string[] schemas = new string[allStructure.Count];
            allStructure.Keys.CopyTo(schemas, 0);

            // Get all schema and feature class.
            List<List<string>> schemaAndClassAndCount = new List<List<string>>();
            for (int i = 0; i < allStructure.Count; i++)
            {
                List<string> featureClasses = allStructure[schemas[i]];
                for (int j = 0; j < featureClasses.Count; j++)
                {
                    string featureClass = featureClasses[j];
                    // Row counts are queried during this first pass, one FdoUtil call per feature
                    // class.
                    int count = FdoUtil.GetFeatureClassRowCount(conn, schemas[i], featureClass);
                    List<string> schemaAndClass = new List<string>();
                    // Each entry is laid out as [class, count, schema]; the second loop reads
                    // indexes 0, 1 and 2 in that order, so the layout and the reads must change
                    // together.
                    schemaAndClass.Add(featureClass);
                    schemaAndClass.Add(Convert.ToString(count));
                    schemaAndClass.Add(schemas[i]);
                    schemaAndClassAndCount.Add(schemaAndClass);
                }
            }

            ptvctinfType ptvctinfInfo = new ptvctinfType();
            // One sdtstermType per feature class across all schemas; an empty structure yields an
            // empty array.
            sdtstermType[] sdtstermInfos = new sdtstermType[schemaAndClassAndCount.Count];
            ptvctinfInfo.Items = sdtstermInfos;
            for (int i = 0; i < schemaAndClassAndCount.Count; i++)
            {
                sdtstermInfos[i] = new sdtstermType();
                string featureClassName = schemaAndClassAndCount[i][0];
                string schemaName = schemaAndClassAndCount[i][2];
                // Geometry types are fetched in this second pass, so each class costs one
                // row-count call and one geometry call.
                string sdtsObjectType = ConvertGeometryTypeToSDTSObjectType(FdoUtil.GetGeometryType(conn, schemaName, featureClassName));
                sdtstermInfos[i].sdtstype = sdtsObjectType;
                // The count stays text, as it was stored with Convert.ToString during the first
                // pass.
                sdtstermInfos[i].ptvctcnt = schemaAndClassAndCount[i][1];
            }

            return ptvctinfInfo;
        }

        /// <summary>
        /// Get point and vector object list organized by FDO structure.
        /// </summary>
        /// <param name="conn">FDO connection.</param>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="featureClassName">Feature class name.</param>
        /// <returns>Point and vector object.</returns>
        private static ptvctinfType GetPointAndVectorObject(IntPtr conn, string schemaName, string featureClassName)
        {
            ptvctinfType ptvctinfInfo = new ptvctinfType();
            // Single-class variant: always exactly one sdtstermType, filled directly without
            // building the intermediate list.
            sdtstermType[] sdtstermInfos = new sdtstermType[1];
            ptvctinfInfo.Items = sdtstermInfos;
            sdtstermInfos[0] = new sdtstermType();

            string sdtsObjectType = ConvertGeometryTypeToSDTSObjectType(FdoUtil.GetGeometryType(conn, schemaName, featureClassName));
            sdtstermInfos[0].sdtstype = sdtsObjectType;
            // The row count is converted to text because ptvctcnt is assigned a string.
            sdtstermInfos[0].ptvctcnt = Convert.ToString(FdoUtil.GetFeatureClassRowCount(conn, schemaName, featureClassName));

            return ptvctinfInfo;
        }

        /// <summary>
        /// Get SDTS object type.
        /// </summary>
        /// <param name="conn">FDO connect.</param>
        /// <returns>SDTS object type.</returns>
        private static string GetSDTSObjectType(IntPtr conn)
        {
            // Connection-wide geometry mask mapped to an SDTS object name through the same
            // converter as below.
            return ConvertGeometryTypeToSDTSObjectType(FdoUtil.GetGeometryType(conn));
        }

        /// <summary>
        /// Get SDTS object type.
        /// </summary>
        /// <param name="conn">FDO connect.</param>
        /// <param name="schemaName">Schema name.</param>
        /// <param name="featureClassName">Feature class name.</param>
        /// <returns>SDTS object type.</returns>
        private static string GetSDTSObjectType(IntPtr conn, string schemaName, string featureClassName)
        {
            // Per-class variant of the mapping above.
            return ConvertGeometryTypeToSDTSObjectType(FdoUtil.GetGeometryType(conn, schemaName, featureClassName));
        }

        /// <summary>
        /// Convert unit to FGDC unit.
        /// </summary>
        private static string ConvertToFGDCUnit(string unit)
        {
            // ToUpper makes the test case-insensitive, and "IFOOT" is tested first because any
            // text containing "IFOOT" also contains "FOOT".
            if (unit.ToUpper().Contains("IFOOT"))
            {
                return "international feet";
            }
            
            // Any other unit text containing "FOOT", for example "Foot", maps to survey feet.
            if (unit.ToUpper().Contains("FOOT"))
            {
                return "survey feet";
            }
            
            // Every other unit, including names that are neither feet nor metres, is reported as
            // metres.
            return "meters";
        }

        private static string ConvertGeometryTypeToDirectSpatialReference(int geometryType)
        {
            // A mask with the point bit set gives "Point" even when other bits are set; for
            // example 5 (point and polygon) gives "Point".
            if((geometryType & PointGeometryFlag) != 0)            
            {               
               return "Point";               
            }
            
            // Masks without the point bit, such as 2, 4, 6 or 0, all give "Vector".
            return "Vector";
        }

        private static string ConvertGeometryTypeToSDTSObjectType(int geometryType)
        {
            // The point bit is checked first, then line, then polygon, so 3 gives "Entity Point"
            // and 6 gives "String".
            if ((geometryType & PointGeometryFlag) != 0)            
            {
                return "Entity Point";                
            }
            else if ((geometryType & LineStringGeometryFlag) != 0)            
            {
                return "String";                
            }
            else if ((geometryType & PolygonGeometryFlag) != 0)            
            {
                return "G-polygon";                
            }

            // A mask with none of the three bits, such as 0, gives an empty string, which is then
            // stored as sdtstype unchanged.
            return string.Empty;
        }

        #endregion

    }// End of class AutoGenUtil.

}// End of namespace Autodesk.Map.Catalog.Resource.Utility.
