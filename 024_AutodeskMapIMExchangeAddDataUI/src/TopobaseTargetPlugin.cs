/*
 * Supplies the add-data target plugin tied to the active industry model document and wraps one
 * exchange with setup and teardown. The constructor refuses to build the plugin unless both an
 * active application and an active document exist, and keeps that document in TBDocument for later
 * calls. PreExchange starts topology error collection through the base class and, outside edit-set
 * mode, holds a draw burst on the map. PostExchange releases the burst, shows any collected
 * topology errors, redraws graphics and zooms when features were inserted, then cleans up the
 * target. The two are meant to run in that order, sharing MapDrawBurst and the base class's fly-in
 * state.
 */
using System;

using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Exchange.AddData.Util;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public class TopobaseTargetPlugin : TopobaseTargetPluginBase
    {
        #region Constructor

        public TopobaseTargetPlugin()
        {
            Name = "TopobaseTargetPlugin";

            // Both checks throw instead of leaving TBDocument null, because
            // GetEmbeddedApplicationState and PreExchange use TBDocument without a null check.
            Application imApplication = Application.Active;
            if (imApplication == null)
            {
                throw new AddDataException(Resources.IMTargetCannotLocateAnActiveApplication);
            }

            Document activeDocument = imApplication.Documents.Active;
            if (activeDocument == null)
            {
                throw new AddDataException(Resources.IMTargetCannotLocateAnActiveIndustryModel);
            }

            TBDocument = activeDocument;
        }

        #endregion Constructor


        #region Properties

        #endregion Properties


        #region Methods

        /// <summary>
        /// Each call returns a new CurrentTBDatabaseTarget instance.
        /// </summary>
        public override IAddDataTarget CreateTarget()
        {
            return new CurrentTBDatabaseTarget();
        }

        public override void PreExchange(AddDataManager addDataManager)
        {
            ActivateTopologyFlyin(addDataManager);

            // When this is skipped in edit-set mode, no new burst is taken, and PostExchange's
            // dispose step only acts on a burst that is still set.
            if (!GetEmbeddedApplicationState("EditSetModeAndOfflineEditingIsInEditSetMode"))
            {
                //While data exchanging, such as add data,Disable redraw graphic for improving performance,
                //so we need enable redraw after end add data and regenerate the graphic for map.
                MapDrawBurst = TBDocument.Map.InitiateDrawBurst();
            }
        }

        public override void PostExchange(AddDataManager addDataManager)
        {
            // Runs before any redraw; it detaches the topology error handlers added in PreExchange
            // and opens the fly-in only if an error arrived during this exchange.
            ShowTopologyFlyin(addDataManager);
            
            //Restore the draw status to normal
            if (MapDrawBurst != null)
            {
                MapDrawBurst.Dispose();
                MapDrawBurst = null;
            }

            // Redraw, zoom and merge-tool enabling happen only when at least one feature was
            // inserted; Cleanup at the end runs either way.
            if (addDataManager.DataTarget.InsertedFeatureCount != 0)
            {
                if (TBDocument != null)
                {
                    bool isEditSetMode = GetEmbeddedApplicationState("EditSetModeAndOfflineEditingIsInEditSetMode");
                    // With the map not connected, regeneration is queued as a command string on
                    // the active AutoCAD document instead of drawn here, and the zoom below is
                    // skipped.
                    if (!TBDocument.Map.IsConnected(false))
                    {
                        var targetDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        targetDoc.SendStringToExecute("_TBGENERATEGRAPHIC\n", true, false, false);
                    }
                    else
                    {
                        // Now that the display model is updated we have to regenerate the graphics
                        IGraphicsGenerator graphicsGenerator = TBDocument.Application.Services.GetService<IGraphicsGenerator>();

                        // This should not happen because the TB app always register the IGraphicsGenerator
                        // but is a safe thing to always do.
                        if (object.ReferenceEquals(null, graphicsGenerator))
                        {
                            throw new InvalidOperationException(
                                "The Application IGraphicsGenerator must be registered.");
                        }

                        // Edit-set mode does a full DrawAll with the generator's own progress bar
                        // hidden and a local progress window naming each layer as LayerGenerating
                        // fires; other modes use RefreshGraphics.
                        if (isEditSetMode)
                        {
                            // The previous setting is restored in the outer finally, so the shared
                            // generator keeps its ShowProgressBar value even if drawing throws.
                            var oldValue = graphicsGenerator.ShowProgressBar;
                            try
                            {
                                graphicsGenerator.ShowProgressBar = false; // discuss those because the default draw operation as a progress bar.
                                var progress = new ProgressIndicator { ShowCancel = false };
                                progress.Start(Resources.ProgressIndicatorRedrawGraphicsTitle,
                                    Resources.ProgressIndicatorPrepareRedrawGraphicsLayer, 0);
                                EventHandler<GraphicsGeneratorLayerEventArgs> layerGenerating =
                                    (sender, e) =>
                                        progress.Message = string.Format(
                                            Resources.ProgressIndicatorRedrawGraphicsLayer,
                                            e.DisplayModelMapLayer.FeatureClassName);
                                try
                                {
                                    // Detached in the finally block, so no handler stays on the
                                    // shared generator after this call.
                                    graphicsGenerator.LayerGenerating += layerGenerating;

                                    // The prepareRedraw is true because it will invoke the drawing reset
                                    // that will cause the generation of imAnonymous layers. This in return will 
                                    // interfere with IDF, TaskExtractor and SpatialMapping process, because they
                                    // will process changes that should not exist.
                                    using (graphicsGenerator.TemporarilyDrawToRemoveExistingLayers(prepareRedraw: true))
                                    {
                                        graphicsGenerator.Draw(DrawingOptionsTypes.DrawAll);
                                    }
                                }
                                finally
                                {
                                    graphicsGenerator.LayerGenerating -= layerGenerating;
                                    // Ending and disposing the progress window in the finally
                                    // closes it whether or not Draw completes.
                                    progress.End();
                                    progress.Dispose();
                                }
                            }
                            finally
                            {
                                graphicsGenerator.ShowProgressBar = oldValue;
                            }
                        }
                        else
                        {
                            graphicsGenerator.RefreshGraphics();
                        }

                        //ZoomTo the inserted features.
                        BoundingCube boundingCube = addDataManager.DataTarget.BoundingCube;
                        // Zoom needs a positive width and height; for example, inserting a single
                        // point gives width 0 and height 0, so the view is left unchanged.
                        if (TBDocument.Map != null && boundingCube.Height > 0 && boundingCube.Width > 0)
                        {
                            TBDocument.Map.ZoomGoTo(new Point(boundingCube.MinX, boundingCube.MinY), new Point(boundingCube.MaxX, boundingCube.MaxY));
                        }
                    }

                    // This check runs for both connected and unconnected maps; the merge tool UI
                    // is enabled only in edit-set mode while not offline.
                    bool isOfflineMode = GetEmbeddedApplicationState("EditSetModeAndOfflineEditingIsInOfflineMode");
                    if (isEditSetMode && !isOfflineMode)
                    {
                        GeoSpatialManager.MergeTool.MergeToolDialog.EnableUI = true;
                    }
                }
            }
            // Runs whether or not any features were inserted.
            addDataManager.DataTarget.Cleanup();
        }

        /// <summary>
        /// Reads a boolean under the "EditSetModeAndOfflineEditing" section of the currently active
        /// document's database settings, not TBDocument's own. It returns false when the
        /// application is not an EmbeddedApplication or the settings are null.
        /// </summary>
        internal bool GetEmbeddedApplicationState(string key)
        {
            if (TBDocument.Application is EmbeddedApplication)
            {
                Settings.Database dbSettings = TBDocument.Application.Documents.Active.Settings;
                if (dbSettings != null)
                {
                    return dbSettings.ReadBoolean("EditSetModeAndOfflineEditing", key, Settings.Dependency.Database);
                }
            }
            return false;
        }
        #endregion Methods
    }
}
