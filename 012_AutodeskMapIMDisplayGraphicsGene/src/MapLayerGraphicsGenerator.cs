/*
 * Turns one display-model layer into a live layer on the current map, or refreshes a layer that
 * was drawn before. DrawLayer finds the feature class across the workspace documents and has the
 * feature source manager set up the feature source. It may rewrite the filter's coordinate system,
 * then stores the serialized definition as a library resource under a unique id. It then creates
 * the map layer, gives it a unique name and a group, registers it with the map document and places
 * it in the draw order. UpdateLayer finds an existing map layer by name or by definition id,
 * rewrites its stored definition when the filter needs resetting, and forces a refresh. Both
 * methods raise the generator's generating and generated events around the work and time it with a
 * report stopwatch.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using Autodesk.Map.IM.Display.ResourceManager;
using JetBrains.Annotations;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Generates the MapLayers
    /// </summary>
    internal class MapLayerGraphicsGenerator : IDisposable
    {
        /// <summary>
        /// Receives each new document layer; DrawLayer casts it to MapDocument to record the job id
        /// for Topobase documents.
        /// </summary>
        private readonly IMapDocument mapDocument;
        private readonly GraphicsGenerator graphicsGenerator;
        /// <summary>
        /// The map whose layer and layer group collections are read and changed by both public
        /// methods.
        /// </summary>
        private readonly AcMapMap currentMap;
        /// <summary>
        /// Holds the layer definition resources that DrawLayer writes and UpdateLayer checks and
        /// overwrites.
        /// </summary>
        private readonly MgResourceService rs;
        private readonly FeatureSourceManager featureSourceManager;
        /// <summary>
        /// Created in the constructor and owned by this instance, so Dispose releases it.
        /// </summary>
        private readonly FilterCoordSysTransformer filterCoordSysTransformer;

        public MapLayerGraphicsGenerator(GraphicsGenerator graphicsGenerator, IMapDocument mapDocument, AcMapMap currentMap,
            MgResourceService rs, FeatureSourceManager featureSourceManager)
        {
            this.mapDocument = mapDocument;
            this.graphicsGenerator = graphicsGenerator;
            this.currentMap = currentMap;
            this.rs = rs;
            this.featureSourceManager = featureSourceManager;
            filterCoordSysTransformer = new FilterCoordSysTransformer(graphicsGenerator.DocumentManager);
        }

        /// <summary>
        /// Releases only the filter transformer; the map, document and services were passed in and
        /// are left alone.
        /// </summary>
        public void Dispose()
        {
            filterCoordSysTransformer.Dispose();
        }

        /// <summary>
        /// When considerAutoload is true, layers not flagged to load on workspace open are skipped.
        /// A drawOrderInsertionIndex outside 0 to count-1 appends the layer to the end of the map's
        /// layer collection.
        /// </summary>
        public void DrawLayer([NotNull] IDisplayModelMapLayer layer, [NotNull] ErrorReport errorReport, bool considerAutoload, int drawOrderInsertionIndex)
        {
            DisplayModelMapLayerType displayModelMapLayerType = layer.DisplayModelMapLayerType;

            // The return comes before FireLayerGenerating, so a skipped layer raises neither
            // event.
            if (considerAutoload && !displayModelMapLayerType.LoadOnOpenWorkspace)
            {
                return;
            }

            graphicsGenerator.FireLayerGenerating(layer);
            var stopWatch = new ReportStopWatch(graphicsGenerator.Settings, graphicsGenerator.DocumentManager);

            FeatureClass featureClass = null;

            // Only layers that may be industry model layers get a feature class; for the rest
            // featureClass stays null when passed to ConfigureFeatureSource.
            if (layer.MayBeIndustryModelLayer)
            {
                string featureSourceResourceId = displayModelMapLayerType.FeatureSourceResourceId;
                featureClass = FindFeatureClassForLayer(layer.FeatureClassName, featureSourceResourceId, errorReport);

                // No feature class means the layer is not drawn. Its resource id is cleared and a
                // warning goes to the command line. The generating event has already fired, but no
                // generated event follows.
                if (featureClass == null)
                {
                    layer.MapLayerResourceId = null;
                    graphicsGenerator.DocumentManager.WriteMessage("\n" + String.Format(Resources.WarningNoFeatureClassForLayer, layer.FeatureClassName) + "\n");
                    return;
                }

                string schemaName = ResourceService.GetSchemaNameForFeatureClass(featureClass);
                // Topobase layers take the schema name as their document name only when one was
                // found; otherwise the earlier name is kept. The document also gets the selected
                // job's id, or null when no job is selected.
                if (layer.IsTopobaseLayer)
                {
                    if (schemaName != null)
                    {
                        layer.TopobaseDocumentName = schemaName;
                    }
                    ((MapDocument) mapDocument).SetJobIdForTopobaseDocument(layer.TopobaseDocumentName,
                        featureClass.Connection.Jobs.Selected?.ID.ToString());
                }
                else
                {
                    layer.SchemaName = schemaName;
                }
            }

            // Set on every path that reaches here, including layers where no feature class lookup
            // took place.
            errorReport.FeatureClassFound = true;
            // The returned feature source id is written into the definition below, before
            // AddLayerResource serializes it.
            MgResourceIdentifier featureSourceResource = featureSourceManager.ConfigureFeatureSource(rs, featureClass, layer);

            // Runs before AddLayerResource serializes the definition, so any change it makes to
            // the layer's filter is part of the stored resource.
            CoordinateSystemTransformInLayerFilter(layer, featureSourceResource);

            // Points the layer definition at the feature source that was just configured.
            var layerDef = layer.Definition;
            ((LayerDefinitionType) layerDef).Item.ResourceId = featureSourceResource.ToString();

            // Get the map name from the feature class name

            // Check if name is explicitly set in the layer
            string featureMapName = layer.FeatureClassName;
            // Names matching ^Layer[0-9]*$, such as "Layer" or "Layer12", count as default names
            // and are ignored, so the feature class name is used. Any other non-empty name, such
            // as "Roads", replaces it.
            string displayModelLayerName = displayModelMapLayerType.MapLayer.Name;
            if (!string.IsNullOrEmpty(displayModelLayerName))
            {
                if (!Regex.IsMatch(displayModelLayerName, "^Layer[0-9]*$"))
                {
                    // Using a specific choosen name
                    featureMapName = displayModelLayerName;
                }
            }
            // An empty name becomes "EMPTY_NAME". A name failing validation has its slashes
            // replaced by spaces, or becomes "INVALID_NAME".
            featureMapName = MapNameValidator.ValidateMapName(featureMapName);

            MgResourceIdentifier layerDefinitionResourceId = AddLayerResource(rs, layer);

            // The mapping exists only if it was placed in the AutoCAD document's UserData
            // beforehand; when it is absent, the tracking step is skipped.
            var displayModelMapLayerMapping = mapDocument.AutoCadDocument.UserData["DisplayModelMapLayerMapping"] as HashMap<string, string>;

            // Mapping added to track which display model map layer corresponds which layer in the mapdocument
            if (displayModelMapLayerMapping != null)
            {
                if (layer.ResourceId != null)
                {
                    // The key is the new layer definition id; the value falls back to
                    // LastMatchedResourceId when the layer has no ResourceId.
                    displayModelMapLayerMapping[layerDefinitionResourceId.ToString()] = layer.ResourceId;
                }
                else
                {
                    displayModelMapLayerMapping[layerDefinitionResourceId.ToString()] = layer.LastMatchedResourceId;
                }
            }

            // UpdateLayer later uses this id to find both the stored resource and the map layer.
            layer.MapLayerResourceId = layerDefinitionResourceId.ToString();

            AcMapLayer layerGen;
            try
            {
                // A native SEHException during creation is rethrown as a
                // GraphicsGenerationException that names the layer.
                layerGen = AcMapLayer.Create(layerDefinitionResourceId, rs);

            }
            catch (SEHException e)
            {
                throw new GraphicsGenerationException(String.Format(Resources.ExceptionAddingLayerFailed, featureMapName), e);
            }

            MgLayerCollection allMgLayers = currentMap.GetLayers();
            string layerName;

            // There can be only one layer with a given name
            // If there are already one with the same name we add a number at the end
            if (allMgLayers.Contains(featureMapName))
            {
                // Example: with "Pipes" and "Pipes1" already in the map, the loop tries "Pipes1",
                // then settles on "Pipes2".
                int layerNum = 1;
                do
                {
                    layerName = featureMapName + layerNum.ToString(CultureInfo.InvariantCulture);
                    layerNum++;
                }
                while (allMgLayers.Contains(layerName));
                featureMapName = layerName;
            }

            layerGen.Name = featureMapName;

            // The group name is normalized like the layer name. An existing group of that name is
            // reused; otherwise a new top-level group is created and added to the map.
            string groupName = displayModelMapLayerType.MapLayer.Group;

            if (!string.IsNullOrEmpty(groupName))
            {
                groupName = MapNameValidator.ValidateMapName(groupName);

                MgLayerGroupCollection allMgLayerGroups = currentMap.GetLayerGroups();
                MgLayerGroup mgLayerGroup;

                if (allMgLayerGroups.Contains(groupName))
                {
                    mgLayerGroup = allMgLayerGroups.GetItem(groupName);
                }
                else
                {
                    mgLayerGroup = new AcMapLayerGroup(groupName);
                    allMgLayerGroups.Add(mgLayerGroup);
                }

                layerGen.Group = mgLayerGroup;
            }

            // The document layer is tied to the map layer and registered with the map document
            // before the map layer joins the map's layer collection.
            IMapDocumentLayer documentLayer = (IMapDocumentLayer)DocumentLayerFactory.Create(layer);

            documentLayer.AcMapLayer = layerGen;
            mapDocument.AddLayer(documentLayer);

			// Since when we are loading saved visualization settings are also loaded, visibility and expand in legend might get changed
			if (layerGen.Visible != displayModelMapLayerType.MapLayer.Visible)
			{
				// The display model's value overrides whatever the created layer reports; the
				// assignment is skipped when both already agree.
				layerGen.Visible = displayModelMapLayerType.MapLayer.Visible;
			}

			if (layerGen.ExpandInLegend != displayModelMapLayerType.MapLayer.ExpandInLegend)
			{
				layerGen.ExpandInLegend = displayModelMapLayerType.MapLayer.ExpandInLegend;
			}

			// Example: in a map with 3 layers, index 0 inserts at the front, while index 3 or -1
			// appends.
			if ((drawOrderInsertionIndex < 0) || (drawOrderInsertionIndex >= allMgLayers.Count))
            {
                allMgLayers.Add(layerGen);
            }
            else
            {
                allMgLayers.Insert(drawOrderInsertionIndex, layerGen);
            }

            // Null for layers that are not industry model layers, which never become read-only
            // here.
            if (featureClass != null)
            {
                // Read-only when the class is read-only and its table exists, when it cannot be
                // modified in the selected job, or when it holds linework transient geometries.
                if ((featureClass.ReadOnly && !featureClass.TableDoesNotExist) ||
                    !featureClass.ModifiableInSelectedJob ||
                    featureClass.Type == FeatureClassType.LineworkTransientGeometries)
                {
                    layerGen.SetLayerReadOnly();
                }
            }

            // Since when we are loading saved visualization settings are also loaded, selectable might get changed
            if (layerGen.Selectable != displayModelMapLayerType.MapLayer.Selectable)
            {
                // Applied after the layer joins the map and after any read-only setting, so the
                // display model's value is the last one set.
                layerGen.Selectable = displayModelMapLayerType.MapLayer.Selectable;
            }

            stopWatch.Stop(String.Format(Resources.TimingLayerGraphicsGeneratedIn, featureMapName));

            graphicsGenerator.FireLayerGenerated(layer);
        }

        /// <summary>
        /// Returns false when no map layer matches, so the caller can replace the layer. Throws
        /// when the stored definition resource is gone.
        /// </summary>
        public bool UpdateLayer([NotNull] IDisplayModelMapLayer displayModelLayer)
        {
            
            var stopWatch = new ReportStopWatch(graphicsGenerator.Settings, graphicsGenerator.DocumentManager);

            string layerDefinitionId = displayModelLayer.MapLayerResourceId;
            var resourceIdentifier = new MgResourceIdentifier(layerDefinitionId);
            // Precondition: MapLayerResourceId, set by DrawLayer, must name a resource that still
            // exists.
            if (!rs.ResourceExists(resourceIdentifier))
            {
                throw new GraphicsGenerationException($"There was no layer with MgResourceIdentifier '{layerDefinitionId}'.");
            }

            // First try to match layer using the layer name
            MgLayerCollection allLayers = currentMap.GetLayers();
            AcMapLayer target = null;
            // Matching by node name is tried first. Only when that fails is each layer's
            // definition id compared case-insensitively.
            if (allLayers.Contains(displayModelLayer.NodeName)) // search is case insensitive
            {
                target = (AcMapLayer) allLayers.GetItem(displayModelLayer.NodeName);
            }
            else
            {
                // Otherwise, find layer in MapGuide layer list using layer definition
                foreach (MgLayerBase mgLayer in allLayers)
                {
                    if (String.Equals(mgLayer.LayerDefinition.ToString(), layerDefinitionId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        target = (AcMapLayer) mgLayer;
                        break;
                    }
                }
            }

            if (target == null)
            {
                return false; // Cannot find layer. Must remove DM layer and generate a new layer instead
            }

            // Raised only after a target is found, so a false return raises no events.
            graphicsGenerator.FireLayerGenerating(displayModelLayer);

            // Now update layer definition

            string filter = target.GetFilter();

            // In effect the definition is rewritten when ConfineToViewport is set, or when the
            // display model has no filter but the map layer still has one. Example:
            // ConfineToViewport false, Filter null and a map layer filter "ID>5" leads to a
            // rewrite that clears the filter.
            if (displayModelLayer.DisplayModelMapLayerType.ConfineToViewport ||
                ((!displayModelLayer.DisplayModelMapLayerType.ConfineToViewport) &&
                string.IsNullOrEmpty(displayModelLayer.Filter) && !string.IsNullOrEmpty(filter)))
            {
                // The live layer's XML is applied to a clone, so the display-model layer itself
                // keeps its definition. The clone's filter is replaced by the display model's,
                // with null turned into an empty string.
                string xml = target.GetLayerDefinitionXML();
                var layer = (IDisplayModelMapLayer) displayModelLayer.Clone();
                layer.SetDefinitionFromXml(xml);

                layer.Filter = displayModelLayer.Filter ?? string.Empty;
                string definition = layer.SerializeDefinition();

                // Overwrites the existing resource under the same id, so the map layer keeps
                // pointing at it.
                UpdateLayerResource(rs, resourceIdentifier, definition);
            }

            // The refresh runs whether or not the definition was rewritten.
            target.ForceRefresh();

            stopWatch.Stop(String.Format(Resources.TimingLayerGraphicsGeneratedIn, displayModelLayer.FeatureClassName));
            graphicsGenerator.FireLayerGenerated(displayModelLayer);

            return true;
        }

        /// <summary>
        /// A non-empty hint is compared case-insensitively with each document's user identificator,
        /// and the first matching document decides. If that gives no class, or there is no hint,
        /// every document is searched. A second hit is reported as ambiguous and gives null, as
        /// does an attribute table.
        /// </summary>
        [CanBeNull]
        private FeatureClass FindFeatureClassForLayer([NotNull] string featureClassName, [CanBeNull] string hintDocument, [NotNull] ErrorReport errorReport)
        {
            FeatureClass featureClass = null;

            // Check if hintDocument matches any documents
            if (!string.IsNullOrEmpty(hintDocument))
            {
                foreach (Document document in graphicsGenerator.Workspace.Documents)
                {
                    string userIdentification = GetUserIdentificator(document.ConnectionIdentifier);

                    if (hintDocument.Equals(userIdentification, StringComparison.InvariantCultureIgnoreCase))
                    {
                        featureClass = document.TBConnection.FeatureClasses[featureClassName];
                        break;
                    }
                }
            }

            // If no hint or no matching document is found,
            // search all documents for any features matching the layer name
            if (featureClass == null)
            {
                foreach (Document document in graphicsGenerator.Workspace.Documents)
                {
                    FeatureClass featureClassInDocument = document.TBConnection.FeatureClasses[featureClassName];
                    if (featureClassInDocument != null)
                    {
                        // If this is the first feature class we've found, then use it
                        if (featureClass == null)
                        {
                            featureClass = featureClassInDocument;
                        }
                        else
                        {
                            // An ambiguous name yields null, so DrawLayer warns and drops the
                            // layer.
                            errorReport.MultipleFeatureClassesFound(featureClassName);
                            return null;
                        }
                    }
                }
            }
            
            // Ignore attribute tables
            if (featureClass != null && featureClass.IsAttributeTable)
            {
                // Attribute tables are handled as if no feature class were found.
                return null;
            }

            return featureClass;
        }

        [CanBeNull]
        private static string GetUserIdentificator([NotNull] ConnectionIdentifier connectionIdentifier)
        {
            // Returns the value of the first connection property flagged as user identificator, or
            // null when none is flagged.
            return connectionIdentifier.
                        GetConnectionProperties().
                        Where(connectionProperty => connectionProperty.Attributes.UserIdentificator).
                        Select(connectionProperty => connectionProperty.Value).FirstOrDefault();
        }

        [NotNull]
        private static MgResourceIdentifier AddLayerResource([NotNull] MgResourceService resourceService, [NotNull] IDisplayModelMapLayer layer)
        {
            string layerDefinition = layer.SerializeDefinition();

            // Find a unique name for the layer id
            var layerId = "Library://" + layer.FeatureClassName + ".LayerDefinition";
            var layerResourceId = new MgResourceIdentifier(layerId);
            int unique = 0;
            while (resourceService.ResourceExists(layerResourceId) && (unique < 1000))
            {
                layerId = "Library://" + layer.FeatureClassName + ++unique + ".LayerDefinition";
                layerResourceId = new MgResourceIdentifier(layerId);
            }

            if (unique >= 1000)
            {
                throw new GraphicsGenerationException(Resources.ExceptionCouldNotFindAnUniqueLayerId);
            }

            UpdateLayerResource(resourceService, layerResourceId, layerDefinition);

            return layerResourceId;
        }

        private static void UpdateLayerResource([NotNull] MgResourceService resourceService, [NotNull] MgResourceIdentifier layerId, [NotNull] string xmlLayerDefinition)
        {
            // The reader wraps the XML with an empty MIME type and is disposed once SetResource
            // has consumed it; no resource header is passed.
            using (var byteReader = new MgByteReader(xmlLayerDefinition, string.Empty))
            {
                resourceService.SetResource(layerId, byteReader, null);
            }
        }

        /// <summary>
        /// The flag is cleared even when the map has no coordinate system and nothing was
        /// transformed, so the transformation is attempted at most once per layer.
        /// </summary>
        private void CoordinateSystemTransformInLayerFilter(IDisplayModelMapLayer layer, MgResourceIdentifier featureSourceResourceId)
        {
            if (layer.TransformCoordSysInFilter)
            {
                if (!string.IsNullOrEmpty(layer.DisplayModelMap.Definition.CoordinateSystem))
                {
                    filterCoordSysTransformer.TransformFilter(layer, featureSourceResourceId);
                }
                layer.TransformCoordSysInFilter = false;
            }
        }
    }
}
