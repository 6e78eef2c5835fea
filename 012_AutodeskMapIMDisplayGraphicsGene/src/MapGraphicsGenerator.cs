using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.GwsInterface;
using JetBrains.Annotations;
using OSGeo.MapGuide;
using Enumerable=System.Linq.Enumerable;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal class MapGraphicsGenerator : IDisposable
    {
        private IMapDocument mapDocument;
        private GraphicsGenerator graphicsGenerator;

        public MapGraphicsGenerator(GraphicsGenerator graphicsGenerator, IMapDocument mapDocument)
        {
            this.mapDocument = mapDocument;
            this.graphicsGenerator = graphicsGenerator;
        }

        public void Draw(bool removeExistingLayers, bool zoomAfterDraw, int? targetEditMode)
        {
            // Only edit modes 0 and 1 are passed on; any other value falls back to the default by
            // becoming null.
            if (targetEditMode.HasValue && targetEditMode != 1 && targetEditMode != 0)
            {
                // unsupported edit modes for display management, use default instead
                targetEditMode = null;
            }

            graphicsGenerator.FireMapGenerating(mapDocument.DisplayModelMap);

            // The layer mapping in the document's user data is reset when layers are removed and
            // created when absent, so GetDMLayerResourceIdFromUserData can rely on the key after
            // this point.
            if (removeExistingLayers || !mapDocument.AutoCadDocument.UserData.ContainsKey("DisplayModelMapLayerMapping"))
            {
                mapDocument.AutoCadDocument.UserData["DisplayModelMapLayerMapping"] = new HashMap<string, string>();
            }

            SetUnits();

            AcMapMap map = mapDocument.AssociatedMap;
            if (map == null)
            {
                // This shouldn't happen
                throw new GraphicsGenerationException(Resources.ExceptionNoCurrentMapFound);
            }

            // Document activation stays disabled until the end of this block, so every exit path,
            // including exceptions, re-enables it through Dispose.
            using (var fsm = new FeatureSourceManager(graphicsGenerator.Application, mapDocument.AutoCadDocument))
            using (new DocumentActivationLocker()) //Disable document activation & locking
            {
                using (var gwsGetter = new GwsInterfaceGetter(mapDocument.AutoCadDocument))
                {
                    // Drawing while the cache loads is refused before any layer is touched.
                    if(gwsGetter.GwsInterface.IsBackgroundCacheLoading())
                    {
                        throw new GraphicsGenerationException("Background cache loading in progress");
                    }

                    if (removeExistingLayers)
                    {
                        MgLayerCollection layers = map.GetLayers();
                        layers.Clear();

                        MgLayerGroupCollection layerGroups = map.GetLayerGroups();
                        layerGroups.Clear();
                    }
                    else
                    {
                        // Without a full clear, only layers that the previous display model
                        // referenced and the new one draws fresh are removed, so their old copies
                        // are not kept next to new ones.
                        var layersToRemove = GetLayerNamesToRemove();

                        if (layersToRemove.Count > 0)
                        {
                            var allLayers = map.GetLayers();
                            
                            foreach (var layer in layersToRemove)
                            {
                                allLayers.Remove(layer);
                            }
                        }
                    }

                    // Feature sources are pruned after layer removal so sources of just-removed
                    // layers are included.
                    fsm.DeleteUnusedFeatureSources();

                    gwsGetter.GwsInterface.DefaultEditSaveModeOverride = targetEditMode;
                    
                    // After a full clear the override alone governs new layers; only kept layers
                    // need the live save mode changed, which can fail and aborts the draw.
                    if (!removeExistingLayers && targetEditMode != null)
                    {
                        try
                        {
                            // keep existing layers, so set the EditSaveMode.
                            gwsGetter.GwsInterface.EditSaveMode = targetEditMode.Value;
                        }
                        catch (GwsInterface.GwsInterfaceException ex)
                        {
                            // Changing the edit mode may fail, for example when changing to 'revision save' with edit locks in place.
                            throw new DrawingInMapFailedException(Resources.ExceptionSaveModeNotChanged, ex);
                        }
                    }
                }

                var resSvc = AcMapServiceFactory.GetService(MgServiceType.ResourceService) as MgResourceService;
                mapDocument.DisplayModelMap.Validate();

                ErrorReport errorReport = new ErrorReport(graphicsGenerator.DocumentManager);

                GwsReport report = null;
                if (graphicsGenerator.ShowProgressBar)
                {
                    report = new GwsReport(ProgressBarType.LoopingMarque, true);
                }
                try
                {
                    string coordinateSystem = mapDocument.DisplayModelMap.Definition.CoordinateSystem;
                    // An empty coordinate system leaves the map's current one unchanged.
                    if (!string.IsNullOrEmpty(coordinateSystem))
                    {
                        map.CoordinateSystemId = coordinateSystem;
                    }

                    // insert blocks containing symbols to DWG file
                    SymbolManager symbolManager = new SymbolManager(mapDocument.DisplayModelMap.Layers);
                    // Symbol blocks must be in the drawing before layers that use them are drawn.
                    symbolManager.InsertMapSymbols();

                    bool autoLoadLayersOnly = graphicsGenerator.AutoLoadLayersOnly;

                    for (int i = 0; i < mapDocument.DisplayModelMap.Layers.Count; i++)
                    {
                        IDisplayModelMapLayer displayModelMapLayer = mapDocument.DisplayModelMap.Layers[i];

                        DisplayModelMapLayerType displayModelMapLayerDefinition = mapDocument.DisplayModelMap.Definition.DisplayModelMapLayer[i];
                        // In auto-load mode only layers flagged LoadOnOpenWorkspace get their
                        // blocks inserted and stale resource IDs cleared; this loop relies on
                        // Layers and the definition's DisplayModelMapLayer array lining up index
                        // for index.
                        if (!autoLoadLayersOnly || displayModelMapLayerDefinition.LoadOnOpenWorkspace)
                        {
                            if (displayModelMapLayer.BlockDefinitionDwg != null)
                            {
                                //collect block names in mdf file
                                IList<string> blockNames = displayModelMapLayer.CollectBlockNames();
                                //insert blocks to mdf
                                displayModelMapLayer.BlockDefinitionDwg.InsertBlocksTo(blockNames, mapDocument.AutoCadDocument.Database);
                                //reset the block name in DM
                                displayModelMapLayer.SetDrawingName(null);
                            }

                            // If the resource ID is set on the map layer, but the resource no longer exists, then blank out the resource ID
                            // This situation occurs if you reload layer descriptions, but you still have an old map available [TTP #3481]
                            if ((displayModelMapLayer.MapLayerResourceId != null) &&
                                (!resSvc.ResourceExists(new MgResourceIdentifier(displayModelMapLayer.MapLayerResourceId))))
                            {
                                // Clearing the ID makes the draw loop below treat the layer as
                                // new, and the map entry of the same name is removed so it can be
                                // drawn again.
                                displayModelMapLayer.MapLayerResourceId = null;

                                var layers = map.GetLayers();

                                //If the layer has already been added to the map despite the missing resource id, we can safely remove it from the map
                                if (layers.Contains(displayModelMapLayer.NodeName))
                                {
                                    var toDelete = (AcMapLayer)layers.GetItem(displayModelMapLayer.NodeName);
                                    layers.Remove(toDelete);
                                }
                            }
                        }
                    }

                    using (var groupGenerator = new MapLayerGroupGenerator(mapDocument, map))
                    using (var layerGenerator = new MapLayerGraphicsGenerator(graphicsGenerator, mapDocument, map, resSvc, fsm))
                    {
                        bool abortRequested = false;

                        // draw order explicitly required for backwards compatibility
                        map.ActivateDrawOrder();
                        // Store the drawOrder associated with the layers. This will be used
                        // later on to explicitly set each layers draw order in a fast manner.
                        // Earlier code was updating the draw order in a recursive manner that
                        // cause dev 1-16-0_intl_build 2396553 to hang for 20 minutes. Note 
                        // that switching this to a 'for' loop and using the Layers.Count
                        // property dropped the import time to a few seconds.
                        // TTP-2533
                        Dictionary<string, int> drawOrders = new Dictionary<string, int>();
                        // Adding the layergroups to the map in a hierarchical way
                        groupGenerator.AddLayerGroups(mapDocument.DisplayModelMap.Definition.MapLayerGroup, mapDocument.DisplayModelMap.Definition.DisplayModelMapLayer, autoLoadLayersOnly);

                        for (int layerCount = 0; layerCount < mapDocument.DisplayModelMap.Layers.Count; layerCount++)
                        {
                            IDisplayModelMapLayer displayModelMapLayer = mapDocument.DisplayModelMap.Layers[layerCount];
                            DisplayModelMapLayerType displayModelMapLayerType = displayModelMapLayer.DisplayModelMapLayerType;

                            // we always want to include referenced layers in the progress bar, even if the progress is not being shown,
                            // so that we can task switch and refresh the progress bar during the long-running task of updating
                            // referenced layers.
                            bool isRefLayer = false;

                            if (displayModelMapLayer.MapLayerResourceId != null)
                            {
                                MgResourceIdentifier mapLayerDefinitionId = new MgResourceIdentifier(displayModelMapLayer.MapLayerResourceId);

                                // When all layers were cleared, an existing resource is still
                                // drawn fresh rather than updated, so a layer counts as referenced
                                // only while existing layers are kept.
                                if (!removeExistingLayers && resSvc.ResourceExists(mapLayerDefinitionId))
                                {
                                    isRefLayer = true;
                                }
                            }

                            string featureName = displayModelMapLayer.FeatureClassName;

                            if (report != null)
                            {
                                if (!autoLoadLayersOnly || displayModelMapLayerType.LoadOnOpenWorkspace)
                                {

                                    // Abort is honoured on the next counted layer, not the one
                                    // where it was requested, so the layer in progress always
                                    // finishes.
                                    if (abortRequested) break;
                                    // The last layer skips the abort check because there is
                                    // nothing left to skip.
                                    if (layerCount != mapDocument.DisplayModelMap.Layers.Count - 1)
                                    {
                                        abortRequested = report.AbortRequested();
                                    }
                                    // Percent uses the full layer count even in auto-load mode, so
                                    // with 4 layers the third shows (int)(2 / 4.0 * 100) = 50, and
                                    // skipped layers leave gaps in the bar.
                                    double layerCount2 = mapDocument.DisplayModelMap.Layers.Count;
                                    double i = layerCount;
                                    if (autoLoadLayersOnly)
                                    {
                                        if (displayModelMapLayerType.LoadOnOpenWorkspace)
                                        {
                                            report.UpdateProgress(
                                                string.Format(Resources.DrawingAutoLoadLayer, featureName),
                                                (int)(i / layerCount2 * 100));
                                        }
                                        else
                                        {
                                            // don't update progress
                                        }
                                    }
                                    else
                                    {
                                        string layerText = (isRefLayer ? Resources.UpdatingLayer : Resources.DrawingLayer);
                                        report.UpdateProgress(
                                            string.Format(layerText, featureName),
                                            (int)(i / layerCount2 * 100));
                                    }
                                }
                            }

                            try
                            {
                                // If UpdateLayer returns false the layer falls through to
                                // DrawLayer, so a referenced layer that cannot be updated is drawn
                                // anew.
                                if (isRefLayer && displayModelMapLayer.MapLayerResourceId != null
                                    && layerGenerator.UpdateLayer(displayModelMapLayer))
                                {
                                    errorReport.FeatureClassFound = true;
                                }
                                else if (!removeExistingLayers)
                                {
                                    // Keeping existing layers passes the loop index as position;
                                    // after a full clear -1 is passed instead.
                                    layerGenerator.DrawLayer(displayModelMapLayer, errorReport, autoLoadLayersOnly, layerCount);
                                }
                                else
                                {
                                    layerGenerator.DrawLayer(displayModelMapLayer, errorReport, autoLoadLayersOnly, -1);
                                }
                            }
                            catch (MgException ex)
                            {
                                //Send failure message to AutoCAD failure
                                throw new DrawingInMapFailedException(string.Format(Resources.ExceptionAddingLayerFailed, featureName), ex);
                            }

                            int order = -1;

                            // Only layers with a resource ID and an integer Order take part in the
                            // later reordering; a blank or non-numeric Order leaves the layer
                            // where drawing put it.
                            if ( (displayModelMapLayer.MapLayerResourceId != null)
                                  && (Int32.TryParse(displayModelMapLayerType.MapLayer.Order, out order)) )
                            {
                                // Add throws on a duplicate key, so two layers sharing one
                                // MapLayerResourceId with parsable orders would raise
                                // ArgumentException here, outside the MgException handler.
                                drawOrders.Add(displayModelMapLayer.MapLayerResourceId, order);
                            }
                        }

                        //the count of layer could be changed if MapLayerGraphicsGenerator fail to draw the layer
                        IEnumerable<KeyValuePair<string,int>> sortedDrawOrders = SortDictionary(drawOrders);

                        foreach (KeyValuePair<string, int> layerOrder in sortedDrawOrders)
                        {
                            string layerDefinitionId = layerOrder.Key;
                            int order = layerOrder.Value;

                            //Create a select expression and filter to be used
                            //to enumerate through the reader
                            foreach (AcMapLayer layer in map.GetLayers())
                            {
                                // The draw-order map is keyed by layer definition ID, so a layer
                                // matches here only when its definition string equals the stored
                                // MapLayerResourceId; the first match ends the inner scan and
                                // every enumerated layer is disposed either way.
                                if (layer.LayerDefinition.ToString() == layerDefinitionId)
                                {
                                    // A negative order is never applied, and an order already
                                    // equal to the layer's current one is not reset, which avoids
                                    // needless SetOrder calls.
                                    if (order >= 0 && layer.GetOrder() != order)
                                    {
                                        layer.SetOrder(order);
                                    }

                                    layer.Dispose();
                                    break;
                                }
                                layer.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    // Forced collection releases native MapGuide wrappers created during drawing
                    // even when drawing failed.
                    GC.Collect();
                    if (report != null) report.Dispose();   
                }

                // The error report is written only after a draw that did not throw.
                errorReport.WriteErrorReport();
                //When a new Mtg file request is added, indicate to display this new map on screen
                if (zoomAfterDraw)
                {
                    if (mapDocument.DisplayModelMap.Definition.LastViewport != null)
                    {
                        Box2DType viewport = mapDocument.DisplayModelMap.Definition.LastViewport;
                        // Invariant culture keeps the decimal point as '.', since a comma would
                        // split the coordinate pair in the command string.
                        string zoomCmd = string.Format(CultureInfo.InvariantCulture, "_ZOOM _W {0},{1} {2},{3}\n",
                                                       viewport.MinX, viewport.MinY, viewport.MaxX, viewport.MaxY);
                        mapDocument.AutoCadDocument.SendStringToExecute(zoomCmd, false, /*activate*/ true, true);
                    }
                    else
                    {
                        mapDocument.AutoCadDocument.SendStringToExecute("_ZOOM _E\n", false, /*activate*/ true, true);
                    }
                }

                graphicsGenerator.FireMapGenerated(mapDocument.DisplayModelMap);
            }
        }

        public void Import()
        {
            AcMapMap map = mapDocument.AssociatedMap;
            if (map == null)
            {
                // This shouldn't happen, but check just in case...
                throw new GraphicsGenerationException(Resources.ExceptionNoCurrentMapFound);
            }

            IDisplayModelMap displayModelMap = mapDocument.DisplayModelMap;
            displayModelMap.Definition.CoordinateSystem = map.CoordinateSystemId;
            displayModelMap.Definition.Units = UnitsConverter.Convert(mapDocument.AutoCadDocument.Database.Insunits);
            displayModelMap.Definition.UnitsSpecified = true;

            var resSvc = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);

            var layers = map.GetLayers();
            var layerGroups = map.GetLayerGroups();
            // Group entries are filled positionally, so the array matches the collection's count
            // and enumeration order.
            OrderedMapLayerGroupType[] identifierGroups = new OrderedMapLayerGroupType[layerGroups.Count];
            int i = 0;
            foreach (MgLayerGroup layerGroup in layerGroups)
            {
                identifierGroups[i] = new OrderedMapLayerGroupType();
                identifierGroups[i].Name = layerGroup.Name;
                identifierGroups[i].Visible = layerGroup.Visible;
                identifierGroups[i].LegendLabel = layerGroup.LegendLabel;
                AcMapLayerGroup acGroup = layerGroup as AcMapLayerGroup;
                if (acGroup != null)
                {
                    // Order is written only for AcMapLayerGroup instances; other groups leave it
                    // unset.
                    identifierGroups[i].Order = Convert.ToString(acGroup.GetOrder());
                }
                identifierGroups[i].ExpandInLegend = layerGroup.ExpandInLegend;

                if (layerGroup.Group != null)
                {
                    identifierGroups[i].Group = layerGroup.Group.Name;
                }
                i++;
            }
            //Set the group definitions
            displayModelMap.Definition.MapLayerGroup = identifierGroups;

            //  Now, synchronize the DisplayModelMap in the opened drawing
            //  with the need of re-mapping each layer with the respective prototype in the e-g e-parcel region.
            
            displayModelMap.Layers.Clear();  //Start with an empty list of layers
            // The definition is rebuilt from scratch, so layers in the stored definition that are
            // not in the map are dropped.
            displayModelMap.Definition.DisplayModelMapLayer = new DisplayModelMapLayerType[0];  //Start with an empty list of layers

            displayModelMap.Definition.WindowStatus = new WindowStatusType();
            displayModelMap.Definition.WindowStatus.Left = mapDocument.Left;
            displayModelMap.Definition.WindowStatus.Top = mapDocument.Top;
            displayModelMap.Definition.WindowStatus.Width = mapDocument.Width;
            displayModelMap.Definition.WindowStatus.Height = mapDocument.Height;
            displayModelMap.Definition.WindowStatus.WindowState = mapDocument.WindowState;

            int layerCount = layers.Count;

            //Loop through each layer and add the corresponding layer properties
            for (int iLayer = 0; iLayer < layerCount; iLayer++)
            {
                AcMapLayer mgLayer = (AcMapLayer)layers[iLayer];

                IDisplayModelMapLayer displayModelMapLayer = null;
                MgResourceIdentifier featureResourceId = null;
                string dmResourceId = null;
                MgByteReader contentReader = null;
                MgResourceIdentifier mapLayerDefinitionId = null;

                try
                {
                    mapLayerDefinitionId = mgLayer.LayerDefinition;

                    if (!resSvc.ResourceExists(mapLayerDefinitionId))
                    {
                        // Layers whose definition resource is gone are skipped entirely and do not
                        // appear in the imported definition.
                        continue;
                    }

                    string layerDefinitionXML = mgLayer.GetLayerDefinitionXML();

                    //Get the layer group name for Layer Definition Not required if this is a child layer
                    string layerGroupName = null;
                    if (mgLayer.Group != null)
                    {
                        layerGroupName = mgLayer.Group.Name;
                    }

                    //Check if the map contains a layer for which have been extracted
                    //by user - we need to put in in the manifest then.
                    var droppedLayers = DroppedLayerFileManager.GetInstanceFor(graphicsGenerator).DropedLayerFiles(mapDocument.AutoCadDocument);

                    // Layers from dropped layer files are always imported as referenced, with
                    // their display model path resolved from the repository.
                    if (droppedLayers.TryGetValue(mapLayerDefinitionId.ToString(), out dmResourceId))
                    {
                        //pass the display model resource path to the layer constructor
                        dmResourceId = graphicsGenerator.DisplayModelRepository.GetResourceIdForDisplayModelFileName(dmResourceId);
                        displayModelMapLayer = displayModelMap.AddLayer(dmResourceId,
                                                                        mgLayer.Name, layerDefinitionXML, layerGroupName,
                                                                        mgLayer.Selectable, mgLayer.Visible, mgLayer.ExpandInLegend, mgLayer.GetOrder());
                        displayModelMapLayer.IsReferencedLayer = true;
                        //We must register the layer ID separately so we know if we have imported
                        // a WITH-MALS layer from MG
                        displayModelMapLayer.MapLayerResourceId = mapLayerDefinitionId.ToString();
                    }
                    else
                    {
                        var needsDMFileName = false;
                        if (graphicsGenerator.DisplayModelSynchronization.IsConfigured)
                        {
                            // take display model resource ID from the "ByDisplayModel" matchers template, assuming it was
                            // previously matched, and only if the layer definition IDs also match.
                            var exampleDMResourceId = graphicsGenerator.DisplayModelSynchronization.ExampleDisplayModel.ResourceId;
                            if (exampleDMResourceId == null)
                            {
                                // use the last match if it flowed down from the parent
                                exampleDMResourceId = ((IDisplayModelXmlItem)graphicsGenerator.DisplayModelSynchronization.ExampleDisplayModel).LastMatchedResourceId;
                            }
                            dmResourceId = GetDMLayerResourceIdFromUserData(mapLayerDefinitionId);

                            // A display model file is kept only when one was recorded for this
                            // layer and its root path differs from the example display model's.
                            needsDMFileName = !string.IsNullOrEmpty(dmResourceId)
                                && !graphicsGenerator.DisplayModelRepository.ValidAndEqualRootPaths(exampleDMResourceId, dmResourceId, "/");
                        }

                        if (needsDMFileName)
                        {
                            displayModelMapLayer = displayModelMap.AddLayer(dmResourceId,
                                                                            mgLayer.Name, layerDefinitionXML, layerGroupName,
                                                                            mgLayer.Selectable, mgLayer.Visible, mgLayer.ExpandInLegend, mgLayer.GetOrder());
                        }
                        else
                        {
                            displayModelMapLayer = displayModelMap.AddLayer(
                                mgLayer.Name, layerDefinitionXML, layerGroupName,
                                mgLayer.Selectable, mgLayer.Visible, mgLayer.ExpandInLegend, mgLayer.GetOrder());
                        }
                        
                        // need to differentiate between layers imported from references vs those extracted as:
                        // synchronization will consider the layer an extracted layer if this flag is true
                        displayModelMapLayer.IsReferencedLayer = needsDMFileName;
                        displayModelMapLayer.MapLayerResourceId = mapLayerDefinitionId.ToString();
                    }

                    featureResourceId = new MgResourceIdentifier(mgLayer.FeatureSourceId);

                    //found correct group - now set the feature source
                    //and query string for this group
                    contentReader = resSvc.GetResourceContent(featureResourceId);

                    displayModelMapLayer.SetFeatureSourceFromXml(contentReader.ToString(), true);
                    // Tag the referenced viewports if this the layer is a topobase layer
                    if (displayModelMapLayer.IsTopobaseLayer)
                    {
                        //Need to tag the referenced viewport to the current jobId
                        string documentPath = displayModelMapLayer.TopobaseDocumentName;
                        // An empty document path leaves the job ID untouched.
                        if (documentPath.Length > 0)
                        {
                            ((MapDocument)mapDocument).SetJobIdForTopobaseDocument(documentPath,
                                                                    displayModelMapLayer.FeatureSource.LongTransaction);
                        }
                    }
                    else if (displayModelMapLayer.IsGridLayer)
                    {
                        // we need to get the grid configuration from the layer and set it to display
                        // model. Otherwise, it's not compatible with mdf extracted on other machines.
                        MgByteReader reader;
                        using (reader = resSvc.GetResourceData(featureResourceId, "config.xml"))
                        {
                            string config = reader.ToString();
                            if (!string.IsNullOrEmpty(config))
                            {
                                displayModelMapLayer.RasterConfiguration = config;
                            }
                        }
                        // Keeps the reader reachable until after the using block has finished with
                        // it.
                        GC.KeepAlive(reader); //must be a bug in the Mgw API. We should not have to do that
                    }
                }
                catch (MgException ex)
                {
                    // A layer that failed part-way is removed again so the definition holds only
                    // fully read layers.
                    if ( (displayModelMapLayer != null) && (displayModelMap.Layers.Contains(displayModelMapLayer)) )
                    {
                        displayModelMap.RemoveLayer(displayModelMapLayer);
                    }

                    string message = string.Format(Resources.ImportLayerSkippedBecauseOfError, mgLayer.Name, ex.Message);
                    // Write to the command line; going through the active document's editor would force workspace activation.
                    graphicsGenerator.DocumentManager.WriteMessage("\n" + message);
                    continue;
                }
                finally
                {
                    // [TTP-3355] FDO OUT OF MEMORY MEMORY LEAK ON WORKSPACE IMPORT
                    // FDO feature sources need to be disposed before Autocad Map Mutex calls, else they hang/crash
                    if (contentReader != null) contentReader.Dispose();
                    if (featureResourceId != null) featureResourceId.Dispose();
                }

                // Reached only when the try succeeded, since every failure path continues the
                // loop, so displayModelMapLayer is non-null here.
                displayModelMapLayer.ReadBlockDefinitionDwg(mapDocument.AutoCadDocument.Database);

                // need to differentiate between extracted layers and referenced layers in DC
                // note - IDPs have already been handled above
                dmResourceId = GetDMLayerResourceIdFromUserData(mapLayerDefinitionId);

                if (!string.IsNullOrEmpty(dmResourceId))
                {
                    /* Naming of MapLayers is synchronized regardless of the settings in LayerPreferences */
                    graphicsGenerator.DisplayModelSynchronization.
                        SynchronizeDisplayModelMapLayer(graphicsGenerator.DocumentManager,
                                                            displayModelMapLayer,
                                                            dmResourceId,
                                                            mapDocument.AutoCadDocument.Name);
                }

            }
            // The current view is stored as LastViewport so a later Draw with zoom restores it;
            // for a center (10, 20) and size 100 x 50 the box is (-40, -5) to (60, 45).
            EvaluateViewport(displayModelMap);

            ReadSymbolLibrary(displayModelMap);
        }

        private static void ReadSymbolLibrary(IDisplayModelMap displayModelMap)
        {
            var symbolManager = new SymbolManager(displayModelMap.Layers);
            symbolManager.ImportSybmols();
        }

        private void EvaluateViewport(IDisplayModelMap displayModelMap)
        {
            using (ViewTableRecord currentView = mapDocument.AutoCadDocument.Editor.GetCurrentView())
            {
                double viewHalfWidth = currentView.Width / 2;
                double viewHalfHeight = currentView.Height / 2;
                Point2d centerPoint = currentView.CenterPoint;
                Box2DType viewport = new Box2DType();
                viewport.MinX = centerPoint.X - viewHalfWidth;
                viewport.MinY = centerPoint.Y - viewHalfHeight;
                viewport.MaxX = centerPoint.X + viewHalfWidth;
                viewport.MaxY = centerPoint.Y + viewHalfHeight;
                displayModelMap.Definition.LastViewport = viewport;
            }

        }

        private void SetUnits()
        {
            // Units are applied only when specified and convertible; otherwise the drawing's units
            // stay as they are.
            if (mapDocument.DisplayModelMap.Definition.UnitsSpecified)
            {
                DisplayModelMapTypeUnits units = mapDocument.DisplayModelMap.Definition.Units;
                UnitsValue currentUnit = UnitsConverter.Convert(units);
                if (currentUnit != UnitsValue.Undefined)
                {
                    mapDocument.AutoCadDocument.Database.Insunits = currentUnit;
                }
            }
        }

        [CanBeNull]
        private string GetDMLayerResourceIdFromUserData([NotNull]MgResourceIdentifier mapLayerDefinitionId)
        {
            string dmResourceId = null;
            string mapLayerDefinitionIdStr = mapLayerDefinitionId.ToString();

            // Returns null when the mapping is absent, of another type, or has no entry for this
            // definition ID.
            if (mapDocument.AutoCadDocument.UserData.ContainsKey("DisplayModelMapLayerMapping"))
            {
                HashMap<string, string> mapping = mapDocument.AutoCadDocument.UserData["DisplayModelMapLayerMapping"] as HashMap<string, string>;

                if (mapping != null)
                {
                    mapping.TryGetValue(mapLayerDefinitionIdStr, out dmResourceId);
                }
            }

            return dmResourceId;
        }

        /// <summary>
        /// Gets the list of acmap layers to remove (if zero, nothing needs to be done)
        /// </summary>
        [NotNull]
        private IList<AcMapLayer> GetLayerNamesToRemove()
        {
            var layers = new List<AcMapLayer>();

            var newDisplayModel = graphicsGenerator.DisplayModel;

            if (newDisplayModel != null)
            {
                var oldDisplayModel = graphicsGenerator.PreviousDisplayModel;

                if (oldDisplayModel != null && oldDisplayModel.ContainsAnyLayers)
                {
                    var resSvc = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
                    
                    foreach (var newMap in newDisplayModel.Maps)
                    {
                        foreach (var newLayer in newMap.Layers)
                        {
                            // Only new layers without a resource ID are candidates, and only when
                            // the map holds a layer of that name whose existing definition one of
                            // the previous model's layers referenced.
                            if (String.IsNullOrEmpty(newLayer.MapLayerResourceId))
                            {
                                var layerName = newLayer.NodeName;

                                //Do not try to remove the layer if it doesn't exist in the map
                                var layerCollection = mapDocument.AssociatedMap.GetLayers();
                                if (!layerCollection.Contains(layerName))
                                {
                                    continue;
                                }

                                var layer = (AcMapLayer) layerCollection.GetItem(newLayer.NodeName);

                                MgResourceIdentifier layerDefinition = layer.LayerDefinition;

                                // Check that the resource actually exists in the repository 
                                if (!resSvc.ResourceExists(layerDefinition))
                                {
                                    continue;
                                }

                                string existingDrawingId = layerDefinition.ToString();

                                foreach (var oldMap in oldDisplayModel.Maps)
                                {
                                    foreach (var oldLayer in oldMap.Layers)
                                    {
                                        if (oldLayer.MapLayerResourceId != null && oldLayer.MapLayerResourceId.Equals(existingDrawingId))
                                        {
                                            // A layer matched by several old layers is added once
                                            // per match, so the caller may call Remove on it more
                                            // than once.
                                            layers.Add(layer);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return layers;
        }

        /// <summary>
        /// Creates a sorted dictionary where the key is my drawing id
        /// and the value is the draw order
        /// </summary>
        /// <param name="orderDictionary"></param>
        /// <returns></returns>
        [NotNull]
        private IEnumerable<KeyValuePair<string, int>> SortDictionary([NotNull] Dictionary<string, int> orderDictionary)
        {
            // OrderBy is stable, so layers with equal order keep insertion order; evaluation is
            // deferred until enumerated.
            return Enumerable.OrderBy(orderDictionary, pair => pair.Value);
        }

        /// <summary>
        /// Helper class to lock the AutoCAD document activation while
        /// a resource loads.  Used to prevent a HUGE memory leak 
        /// that occurrs in IMAP with autocad 2012
        /// </summary>
        private class DocumentActivationLocker : IDisposable
        {
            public DocumentActivationLocker()
            {
                // Activation is switched off for the lifetime of this object and always switched
                // back on in Dispose, regardless of its earlier state.
                Application.DocumentManager.DocumentActivationEnabled = false;
            }

            public void Dispose()
            {
                Application.DocumentManager.DocumentActivationEnabled = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose only drops the references; the document and generator themselves are not
            // disposed here.
            mapDocument = null;
            graphicsGenerator = null;
        }

        #endregion IDisposable Members
    }
}
