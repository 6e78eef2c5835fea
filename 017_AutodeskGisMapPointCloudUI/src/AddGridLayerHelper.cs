using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Utils;
using Autodesk.Gis.ObjectModels.FeatureSource;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.Map.SpatialReferenceMgd;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.IO;

namespace Autodesk.Gis.Map.PointCloud.UI
{
    public class AddGridLayerHelper
    {
        private const string StrMapConnect = "_MAPCONNECT\n";

        /// <summary>
        /// Separate file list from datumViewList into two lists-
        /// dirList === the folder list whose files are congregated;
        /// fileList === files in the same dir, but separately to be added to Map.
        /// </summary>
        /// <param name="datumViewList">The items list of grid which is imported</param>
        /// <param name="dirList">The output lists of folders which will be added into Map</param>
        /// <param name="fileList">The output lists of files which will be added into Map. Each file's parent folder is unique.</param>
        private static void GetDirAndFileList(IEnumerable<DataGridItem> datumViewList, out List<string> dirList, out List<DataGridItem> fileList)
        {
            // Both outputs are null here, not empty, so callers must check for null before
            // iterating.
            if (datumViewList == null)
            {
                dirList = null;
                fileList = null;
                return;
            }

            Dictionary<string, List<DataGridItem>> dicDirAndFiles = new Dictionary<string, List<DataGridItem>>();
            foreach (DataGridItem file in datumViewList)
            {
                string fullname = file.OutputFile;
                string parentDir = Path.GetDirectoryName(fullname);
                // GetDirectoryName returns null for a root path; such items are dropped and appear
                // in neither list.
                if (parentDir == null)
                {
                    continue;
                }

                if (!dicDirAndFiles.ContainsKey(parentDir))
                {
                    var fileItems = new List<DataGridItem>();
                    fileItems.Add(file);
                    dicDirAndFiles.Add(parentDir, fileItems);
                }
                else
                {
                    List<DataGridItem> fileItems;
                    dicDirAndFiles.TryGetValue(parentDir, out fileItems);
                    fileItems.Add(file);
                }
            }

            // A folder with two or more files becomes one folder source; a folder holding exactly
            // one file is returned as that single item. Example: a/x, a/y, b/z gives dirList [a]
            // and fileList [b/z].
            dirList = dicDirAndFiles.Where(dirAndFile => dirAndFile.Value.Count > 1).Select(dirAndFile => dirAndFile.Key).ToList();
            // Every parent folder lands in exactly one of the two lists, so no file is added
            // twice.
            fileList = dicDirAndFiles.Where(dirAndFile => dirAndFile.Value.Count == 1).Select(dirAndFile => dirAndFile.Value.ElementAt(0)).ToList();
        }
        /// <summary>
        /// Add every feature class of the feature source to Map as a grid layer.
        /// </summary>
        /// <param name="featureSourceId">Raster Feature Source Id</param>
        private static List<MgLayerBase> AddToMap(MgResourceIdentifier featureSourceId)
        {
            MgFeatureService featureService = Util.FeatureService;
            AcMapMap map = AcMapMap.GetCurrentMap();

            List<MgLayerBase> imageLayers = new List<MgLayerBase>();
            StringCollection schemaNames = featureService.GetSchemas(featureSourceId);

            foreach (string schemaName in schemaNames)
            {
                StringCollection classNames = featureService.GetClasses(featureSourceId, schemaName);

                // Specify group name as the feature source name, if the selected feature source contains more than one feature class.
                // Otherwise no group is specified.
                string groupName = "";
                // A group is created only when the source has several classes; a single class goes
                // on the map ungrouped, and an empty group name means no group below.
                if (classNames.Count > 1)
                {
                    // The group name is made unique once per schema, before the loop, so every
                    // class of that schema lands in the same group.
                    groupName = Util.PopulateUniqueGroupName(map, featureSourceId.Name);
                }

                imageLayers.AddRange(classNames.Cast<string>().Select(className =>
                {
                    return AddToMap(featureSourceId, schemaName, className, groupName);
                }
                ).Where(layer => layer != null)
                );
            }

            return imageLayers;
        }

        /// <summary>
        /// Add file to Map.
        /// </summary>
        /// <param name="featureSourceId">Raster Feature Source Id</param>
        /// <param name="schemaName">Schema Name</param>
        /// <param name="className">Class Name</param>
        /// <param name="groupName">Group Name</param>
        /// <returns>The created grid layer</returns>
        private static MgLayerBase AddToMap(MgResourceIdentifier featureSourceId,
            string schemaName, string className, string groupName)
        {
            AcMapMap map = AcMapMap.GetCurrentMap();

            string sFeatureSourceId = featureSourceId.ToString();
            // Keeps everything up to and including the last slash, so the layer definition is
            // stored in the same repository folder as the feature source. If there is no slash,
            // lastIndex is -1 and the prefix is empty.
            int lastIndex = sFeatureSourceId.LastIndexOf('/');
            string layerResourceId = sFeatureSourceId.Substring(0, lastIndex + 1);

            string layerName = Util.PopulateUniqueLayerName(map, className);
            string layerDefinitionResourceId = layerResourceId + layerName + ".LayerDefinition";
            // The unique layer name only avoids clashes among map layers; the resource id still
            // has to be made unique in the repository.
            string finalLayerDefinitionResourceId = Util.GenerateUniqueResId(layerDefinitionResourceId);
            MgResourceIdentifier layerDefinitionName = new MgResourceIdentifier(finalLayerDefinitionResourceId);

            string sLayerDefinition = CreateGridLayerDefinitionXml(featureSourceId, schemaName + ":" + className);
            byte[] bytes = Util.StringToBytes(sLayerDefinition);
            MgByteSource byteSource = new MgByteSource(bytes, bytes.Length);
            Util.ResourceService.SetResource(layerDefinitionName, byteSource.GetReader(), null);

            MgLayerBase gridLayer = (MgLayerBase)AcMapLayer.Create(layerDefinitionName, Util.ResourceService);
            // Sets the name through both the method and the property so the layer carries the
            // unique name rather than the one from its definition.
            gridLayer.SetName(layerName);
            gridLayer.Name = layerName;
            // Add newly created layer to map
            map.GetLayers().Insert(0, gridLayer);

            // assign layer group name if any
            if (!string.IsNullOrEmpty(groupName))
            {
                MgLayerGroupCollection layerGroups = map.GetLayerGroups();
                bool pLayerGroupExists = false;
                MgLayerGroup pLayerGroup = null;
                // Reuses an existing group with the same name, so all classes of one source share
                // a single group instead of each creating one.
                for (int i = 0; i < layerGroups.GetCount(); i++)
                {
                    pLayerGroup = layerGroups.GetItem(i);
                    if (groupName == pLayerGroup.GetName())
                    {
                        pLayerGroupExists = true;
                        break;
                    }
                }

                if (!pLayerGroupExists)
                {
                    pLayerGroup = new AcMapLayerGroup(groupName);
                    map.GetLayerGroups().Add(pLayerGroup);
                }

                gridLayer.SetGroup(pLayerGroup);
            }

            return gridLayer;
        }

        private static string CreateGridLayerDefinitionXml(MgResourceIdentifier featureSourceId, string featureName)
        {
            // Create layer definition
            LayerDefinition layerDef = new LayerDefinition();

            // Create grid layer definition
            GridLayerDefinition gridDef = new GridLayerDefinition();
            // Specify base layer definition
            layerDef.BaseLayerDefinition = gridDef;
            // Specify the resource Id
            gridDef.ResourceId = featureSourceId.ToString();
            // Specify the class name
            gridDef.FeatureName = featureName;
            // Specify grid scale range
            GridScaleRangeCollection gridScaleRanges = new GridScaleRangeCollection();
            gridDef.GridScaleRanges = gridScaleRanges;

            // Initialize GridSurfaceStylization Structure
            // A raster image is converted to height values after reading it.
            // This codes is to create the color ramp for unit color setting.
            GridScaleRange scaleRange = new GridScaleRange();

            scaleRange.ColorStyle = new GridColorStylization();
            scaleRange.SurfaceStyle = new GridSurfaceStylization();
            gridScaleRanges.Add(scaleRange);
            // The surface style and the hillshade both read band 1, the height values read from
            // the converted raster.
            gridScaleRanges[0].SurfaceStyle.DefaultColor = "0000FF00";
            gridScaleRanges[0].SurfaceStyle.Band = "1";
            gridScaleRanges[0].ColorStyle.ColorRules = new GridColorRuleCollection();
            gridScaleRanges[0].ColorStyle.HillShade = new HillShade();

            gridScaleRanges[0].ColorStyle.HillShade.Band = "1";
            gridScaleRanges[0].ColorStyle.HillShade.Azimuth = 45.0;
            gridScaleRanges[0].ColorStyle.HillShade.Altitude = 45.0;

            // setup the default color rules
            GridColorRule rule = new GridColorRule() { LegendLabel = "-1.79e+308 to 1.79e+308", Filter = "(Height(1) > -1.7976931348623158e+308) AND (Height(1) < 1.7976931348623158e+308)", Color = new GridColor() { ExplicitColor = "FF00FF00" } };
            gridScaleRanges[0].ColorStyle.ColorRules.Add(rule);

            // A rule with no filter is the default, used for cells the first rule does not match.
            rule = new GridColorRule() { LegendLabel = @"{DEFAULT}", Color = new GridColor() { ExplicitColor = "FF006423" } };
            gridScaleRanges[0].ColorStyle.ColorRules.Add(rule);

            gridScaleRanges[0].RebuildFactor = 1.0;

            //serialize the layer definition to string
            return layerDef.Serialize(false);
        }

        /// <summary>
        /// Folder sources get only a feature source definition; no config.xml with a coordinate
        /// system is attached here, unlike single files.
        /// </summary>
        private static MgResourceIdentifier ConnectToRasterFolder(string dir)
        {
            MgResourceService resourceService = Autodesk.Gis.Map.Platform.Utils.Util.ResourceService;

            // Get the directory name from the path
            var info = new DirectoryInfo(dir);
            // Create feature source definition xml
            string fsDef = CreateRasterFeatureSourceDefinition(info.FullName, info.Name);
            // Create a resource identifier for the new feature source
            MgResourceIdentifier featureSourceId = new MgResourceIdentifier(PopulateUniqueFeatureSourceName(info.Name));

            // Set the feature source in the repository
            byte[] bytes = Util.StringToBytes(fsDef);
            MgByteSource source = new MgByteSource(bytes, bytes.Length);
            resourceService.SetResource(featureSourceId, source.GetReader(), null);

            return featureSourceId;
        }

        private static MgResourceIdentifier ConnectToRasterFile(string pathName, ushort uEPSG)
        {
            var info = new FileInfo(pathName);
            // Fails early, before any resource is written, so a missing file leaves nothing in the
            // repository.
            if (!info.Exists)
            {
                throw new FileNotFoundException(string.Format("The specified file {0} doesn't exist.", info.FullName));
            }

            MgResourceService resourceService = Util.ResourceService;

            // Create a simple feature source definition linking the selected file to the resource identifier
            string fsDef = CreateRasterFeatureSourceDefinition(info.FullName, "config.xml");
            
            // Create a resource identifier for the new feature source
            MgResourceIdentifier featureSourceId = new MgResourceIdentifier(PopulateUniqueFeatureSourceName(Path.GetFileNameWithoutExtension(pathName)));
            // Set the feature source in the repository
            var bytes = Util.StringToBytes(fsDef);
            var source = new MgByteSource(bytes, bytes.Length);
            resourceService.SetResource(featureSourceId, source.GetReader(), null);

            // Create the config file and bind it to the feature source
            string featureClassName = Utility.ReplaceBadChars(featureSourceId.Name, "_");
            bytes = CreateRasterConfig(info.FullName, featureClassName, uEPSG);
            source = new MgByteSource(bytes, bytes.Length);
            resourceService.SetResourceData(featureSourceId, "config.xml", MgResourceDataType.Stream, source.GetReader());
            return featureSourceId;
        }

        // In similar fashion with AcMapUtil.PopulateUniqueDatastoreName, but Resource type is different and doesn't use library as parent folder
        // Note: the extension .FeatureSource on new names was introduced to prevent race conditions with similarly named files
        //       e.g. if you have Phone.txt and Phone.csv, they can both create the FeatureSource Phone without adding the extension.
        private static string PopulateUniqueFeatureSourceName(string candidateName)
        {
            var baseName = @"Library://" + candidateName;
            var fullName = baseName + ".FeatureSource";
            var doc = new XmlDocument();
            int i = 0;
            while (Util.ResourceService.ResourceExists(new MgResourceIdentifier(fullName)))
            {
                fullName = baseName + (++i) + ".FeatureSource";
            }
            return fullName;
        }

        // Raster source
        private static string CreateRasterFeatureSourceDefinition(string pathName, string configName)
        {
            FeatureSource featureSource = new FeatureSource();
            featureSource.Provider = "Autodesk.Raster";

            NameValuePair pair = new NameValuePair() { Name = "DefaultRasterFileLocation", Value = pathName };
            featureSource.Parameters = new NameValuePairCollection() { pair };
            // The configuration document name is the one passed in (config.xml for a single file,
            // the folder name for a folder), a reference to resource data of this feature source.
            featureSource.ConfigurationDocument = "config://" + configName;
            featureSource.LongTransaction = "";

            return featureSource.Serialize(false);
        }

        /// <summary>
        /// This creates a config file which will be necessary for zoom to layer extents.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="featureClassName"></param>
        /// <param name="uEPSG"></param>
        /// <returns></returns>
        private static byte[] CreateRasterConfig(string fileName, string featureClassName, ushort uEPSG)
        {
            string wkt = GetCoordinateSystemWKT(uEPSG);
            // When neither the EPSG code nor the current map gives a coordinate system, the fixed
            // code CA-I is converted to WKT and used instead.
            if (string.IsNullOrEmpty(wkt))
            {
                wkt = "CA-I";
                wkt = CoordinateSystemUtility.AdskIdToWkt(wkt);
            }

            // The spatial context is registered in the config and the raster item is tied to it by
            // name; both steps are needed for the item to carry a coordinate system.
            SpatialContextInfo spatialcontext = new SpatialContextInfo(wkt);

            RasterFileItem rasterFileItem = new RasterFileItem(fileName)
            {
                FeatureClassName = featureClassName,
                SpatialContextAssociation = spatialcontext.Name,
            };

            RasterConfigDocument configDoc = new RasterConfigDocument();
            configDoc.SpatailContexts.Add(spatialcontext);
            configDoc.AddOverrideInfo(rasterFileItem);
            return configDoc.ToXML();
        }

        private static string GetCoordinateSystemWKT(ushort uEPSG)
        {
            // If the EPSG code gives no WKT, the current map's coordinate system is used, so the
            // raster lines up with the map.
            string pjsch = CoordinateSystemUtility.EpsgIdToWkt(uEPSG.ToString());
            if (string.IsNullOrEmpty(pjsch))
            {
                AcMapMap mapWindow = AcMapMap.GetCurrentMap();
                pjsch = mapWindow.GetMapSRS();
            }
            return pjsch;
        }
    }
}
