using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.CoordinateSystem.API;

using Autodesk.Map.IM.CoordinateSystem.Factory;
using Autodesk.Map.IM.Data.UnitSupport;

using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Plot.Data.Validation;
using OSGeo.MapGuide;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// PlotRenderer is the central class which initiates the rendering of <c>PlotData</c> into a new or existing AutoCAD drawing.
    /// <para/>
    /// Usual rendering scenario create a new PlotRenderer instance, optionally configure it with additional settings (e.g. render
    /// into a new drawing, second paperspace layout etc.) and trigger the unattended rendering via PlotRenderer's
    /// <c>Render()</c> method.
    /// <para/>
    /// PlotRenderer attaches a <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/> instance you specify on construction.
    /// Starting from that base drawing PlotRenderer reproduces a plot's rendering result which contains the plot map and all
    /// display model maps as a stack of layered maps plus a decent overview map group in paper space as well as a paper space
    /// layout featuring a floating viewport with a configurable drawing offset which nicely fits the actual plot paper size.
    /// </summary>
    /// <remarks>
    /// Mentioning <c>MaxRenderingRegion</c>s in <c>PlotData</c> and/or the resulting AutoCAD drawing it's very important to note
    /// that PlotRenderer pays special attention to rendering the modelspace of the resulting drawing (which usually features
    /// the plot-/display-model data) with no deviations in relation to the size of the physical paper, since it's always the
    /// <c>PlotCoverMap</c> which determines the so called <c>Rendering Region</c> within the modelspace!
    /// </remarks>
    public partial class PltPlotRenderer : IDisposable
    {
        PltPlotDwg plotDwg = null;
        IPlotBase plotBase = null;
        AcMapMap renderCurrentMap = null;
        String docCsCode = null;
        MeasuringUnit docLengthUnit = 0;

        Boolean used = false;
        Boolean renderingCanceled = false;

        RenderingModeOptions renderingOptions = (RenderingModeOptions)0;
        Boolean loadPlotDisplayModel = false;
        Boolean switchToLayout = false;
        Boolean setMarkPlotRendered = false;
        Boolean showProgressBar = false;
        Boolean createPaperSpaceLayout = false;

        PltProgressBar progressBar = null;

        PltPaper plotPaper;
        Double? plotMarginOffsetX = null;
        Double? plotMarginOffsetY = null;

        Autodesk.Map.IM.Collections.Generic.HashSet<Int64> excludedMaps = new Autodesk.Map.IM.Collections.Generic.HashSet<Int64>();
        HashMap<Int64, AcMapMap> associatedDmMaps = new HashMap<Int64, AcMapMap>();
        IList<IPlotEntity> layoutDraworder = null;
        ICollection<ICollection<AcMapMap>> newAcMapBucketLists = new Autodesk.Map.IM.Collections.Generic.HashSet<ICollection<AcMapMap>>();

        Boolean plotDwgUndoRecordingEnabled = false;
        Database disabledUndoRecordingDatabase = null;

        ICollection<IDisplayModelRepository> knownDmRepositories = null;

        Int32 totalLayers = -1;
        Int32 remainingLayers = -1;
        Int32 renderStartPercentage = -1;
        Int32 renderPercentageDiff = -1;

        public PltPlotRenderer(IPlotBase plotBase, Document acadDocument)
        {
            if (null == plotBase)
                throw new ArgumentNullException("plotBase");
            if (null == acadDocument)
                throw new ArgumentNullException("acadDocument");

            CtorInit();

            this.plotBase = plotBase;

            // Any plot drawing already attached for this plot, or for this document, is detached
            // and disposed first. That keeps one attachment per plot and per document before the
            // new pairing is registered.
            PltAutoCadConnector connector = PltAutoCadConnector.GetCurrent(plotBase.Connection);
            PltPlotDwg presentPlotDwg = connector.GetPlotDwg(this.plotBase);
            if ((null != presentPlotDwg))
            {
                connector.DetachPlotDwg(presentPlotDwg);
                presentPlotDwg.Dispose();
            }
            presentPlotDwg = connector.GetPlotDwg(acadDocument);
            if ((null != presentPlotDwg))
            {
                connector.DetachPlotDwg(presentPlotDwg);
                presentPlotDwg.Dispose();
            }

            plotDwg = new PltPlotDwg(this.plotBase, acadDocument);
            connector.AttachPlotDwg(plotDwg);

            // The document-bound constructor always adds ReuseDrawing, so that Render draws into
            // the attached document instead of opening a new drawing.
            RenderingModeOptions renderingOptions = (this.renderingOptions | RenderingModeOptions.ReuseDrawing);
            // Only the two low bits select the multi display model map mode. If neither is set,
            // auto handling is switched on. If both are set, per-layer handling is dropped. So
            // exactly one mode bit is always stored.
            int multidmBits = ((int)renderingOptions & 3);
            if (0 == multidmBits)
            {
                renderingOptions |= RenderingModeOptions.MultiDmMapAutoHandling;
            }
            else if (3 == multidmBits)
            {
                renderingOptions &= ~RenderingModeOptions.MultiDmMapsPerLayer;
            }
            this.renderingOptions = renderingOptions;
        }

        public PltPlotRenderer(IPlotBase plotBase)
        {
            if (null == plotBase)
                throw new ArgumentNullException("plotBase");

            CtorInit();

            this.plotBase = plotBase;
        }

        public PltPlotRenderer(PltPlotDwg plotDwg)
        {
            if (null == plotDwg)
                throw new ArgumentNullException("plotDwg");
            if (null == plotDwg.PlotBase)
                throw new ArgumentException("The PltPlotDwg's IPlotBase parameter must not be null", "plotDwg");

            CtorInit();

            this.plotDwg = plotDwg;
            this.plotBase = plotDwg.PlotBase;
        }

        /// <summary>
        /// Resets every field to its default. It runs before the constructor assigns its arguments,
        /// so clearing plotDwg and plotBase here doesn't undo those assignments.
        /// </summary>
        private void CtorInit()
        {
            this.used = false;
            this.renderingCanceled = false;
            this.plotDwg = null;
            this.plotBase = null;
            this.renderCurrentMap = null;
            // By default a layout is created and switched to, a progress bar is shown, and the
            // plot display model may be loaded.
            this.createPaperSpaceLayout = true;
            this.renderingOptions = RenderingModeOptions.Default;
            this.showProgressBar = true;
            this.switchToLayout = true;
            this.plotPaper = null;
            this.setMarkPlotRendered = false;
            this.plotMarginOffsetX = null;
            this.plotMarginOffsetY = null;

            this.excludedMaps = new Autodesk.Map.IM.Collections.Generic.HashSet<long>();
            this.associatedDmMaps = new HashMap<long, AcMapMap>();
            this.newAcMapBucketLists = new Autodesk.Map.IM.Collections.Generic.HashSet<ICollection<AcMapMap>>();
            this.layoutDraworder = null;

            this.loadPlotDisplayModel = true;
            this.docCsCode = null;
            this.docLengthUnit = 0;


            this.plotDwgUndoRecordingEnabled = false;
            this.disabledUndoRecordingDatabase = null;

            // A value of -1 marks the layer progress counters as inactive. HandleLayerRendering
            // only updates progress while every counter is positive.
            this.totalLayers = -1;
            this.remainingLayers = -1;
            this.renderStartPercentage = -1;
            this.renderPercentageDiff = -1;
        }

        /// <summary>
        /// Returns a value indicating if rendering has been canceled by a handler of the plot rendering event
        /// </summary>
        public Boolean Canceled
        {
            get { return this.renderingCanceled; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the renderer should create a paperspace layout with a floating viewport
        /// in which a decent overview of the plot is displayed.
        /// </summary>
        public Boolean CreatePaperspaceLayout
        {
            get { return this.createPaperSpaceLayout; }
            // Turning layout creation off also clears SwitchToLayout. Turning it back on leaves
            // SwitchToLayout false until it is set again.
            set
            {
                this.createPaperSpaceLayout = value;
                //Can't switch to the new layout, if no layout is to be created
                if (!value)
                    this.switchToLayout = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the newly created layout tab should be most-recently-used instead of the active model tab.
        /// </summary>
        public Boolean SwitchToLayout
        {
            get { return this.switchToLayout; }
            set { this.switchToLayout = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating if the renderer instance should show a progress bar while the process is running.
        /// </summary>
        public Boolean ShowProgressBar
        {
            get { return this.showProgressBar; }
            set { this.showProgressBar = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating if the plot's in-use flag should be reset once rendering has finished.
        /// </summary>
        public Boolean MarkPlotRendered
        {
            get { return this.setMarkPlotRendered; }
            set { this.setMarkPlotRendered = value; }
        }


        /// <summary>
        /// Gets or sets the plot printing and paper plot configuration which determines how plot marging + paper dimensiosn
        /// are used to size and align the plot's FloatingVport on the paperspace layout
        /// </summary>
        public PltPaper PlotPaper
        {
            get { return this.plotPaper; }
            set { this.plotPaper = value; }
        }

        /// <summary>
        /// Gets or sets an optional x axes plot margin offset in document units.
        /// </summary>
        public Double? PlotMarginOffsetX
        {
            get { return this.plotMarginOffsetX; }
            set { this.plotMarginOffsetX = value; }
        }

        /// <summary>
        /// Gets or sets an optional y axes plot margin offset in document units.
        /// </summary>
        public Double? PlotMarginOffsetY
        {
            get { return this.plotMarginOffsetY; }
            set { this.plotMarginOffsetY = value; }
        }


        /// <summary>
        /// Gets or sets the rendering order of each IPlotEntity instance (IE objects of IPlotMap and/or IPlotBase type)
        /// which will be placed onto the plot's layout. This method allows full customization of the drawing order
        /// and especially to which IPlotEntity instance the overview map's legend will be assigned to, which usually
        /// is the last IPlotMap encountered in this list.
        /// </summary>
        public IList<IPlotEntity> LayoutRenderingOrder
        {
            get
            {
                if (null == layoutDraworder)
                {
                    layoutDraworder = CreateDefaultLayoutRenderingOrder();
                }

                // Returns a copy, so callers can't alter the stored order without going through
                // the setter.
                return new List<IPlotEntity>(layoutDraworder);
            }
            set
            {
                // A null or empty list resets to the default order, which is built lazily on the
                // next read.
                if ((null != value) && (0 != value.Count))
                {
                    Boolean hasPlot = false;
                    IList<IPlotEntity> plotEntList = new List<IPlotEntity>();

                    foreach (IPlotEntity plotEnt in value)
                    {
                        if (null == plotEnt)
                            throw new ArgumentNullException("Didn't expect getting a NULL reference in the draw order list", "renderingOrder");

                        IPlotBase plotBase = plotEnt as IPlotBase;
                        //Apparently no IPlotBase in the list or the one contained isn't the one this renderer is configured for
                        if ((!hasPlot) && (null != plotBase))
                        {
                            if (!plotBase.Equals(this.plotBase))
                                throw new ArgumentException("The IPlotBase entity contained in [renderingOrder] does not match that of this renderer", "renderingOrder");

                            hasPlot = true;
                            plotEntList.Add(plotBase);
                        }
                        else
                        {
                            IPlotMap plotMap = plotEnt as IPlotMap;
                            //We might get another type of IPlotEntity which we have to ignore here
                            if (null == plotMap)
                                continue;

                            // Every kept map must belong to this renderer's plot. A foreign map
                            // throws instead of being silently dropped.
                            if (!plotMap.Parent.Equals(this.plotBase))
                                throw new ArgumentException("The parent IPlotBase of one IPlotMap passed in [renderingOrder] does not match that of this renderer", "renderingOrder");

                            plotEntList.Add(plotMap);
                        }
                    }

                    //The list seems complete so we can assign it to our private backup variable
                    if (0 == plotEntList.Count)
                    {
                        layoutDraworder = null;
                    }
                    else
                    {
                        layoutDraworder = plotEntList;
                    }
                }
                else
                {
                    layoutDraworder = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the rendering options to be used against all maps rendered.
        /// </summary>
        public RenderingModeOptions GlobalRenderingSettings
        {
            get { return this.renderingOptions; }
            set
            {
                // Applies the same one-mode-bit normalisation as the constructor. For example, a
                // value with bits 0 and 1 both set loses MultiDmMapsPerLayer.
                int multidmBits = ((int)value & 3);
                if (0 == multidmBits)
                {
                    value |= RenderingModeOptions.MultiDmMapAutoHandling;
                }
                else if (3 == multidmBits)
                {
                    value &= ~RenderingModeOptions.MultiDmMapsPerLayer;
                }
                this.renderingOptions = value;
            }
        }

        /// <summary>
        /// Lets the caller unset/set a single (combinable) rendering mode option entry, while taking
        /// care that other flags which might just have been invalidated by this one are readjusted
        /// in their default values.
        /// </summary>
        /// <param name="singleFlag"></param>
        /// <param name="setOn"></param>
        public RenderingModeOptions ToggleGlobalRenderingFlag(RenderingModeOptions singleFlag, Boolean setOn)
        {
            RenderingModeOptions renderOpts = this.renderingOptions;
            if (setOn)
            {
                renderOpts |= singleFlag;
            }
            else
            {
                renderOpts &= ~singleFlag;
            }

            RenderingModeOptions resultOpts = renderOpts;
            // The flag is applied first and the mode bits are normalised afterwards. For example,
            // clearing the only set mode bit brings auto handling back. The value returned is the
            // one actually stored.
            int multidmBits = ((int)renderOpts & 3);
            if (0 == multidmBits)
            {
                resultOpts = (renderOpts | RenderingModeOptions.MultiDmMapAutoHandling);
            }
            else if (3 == multidmBits)
            {
                resultOpts = (renderOpts & ~RenderingModeOptions.MultiDmMapsPerLayer);
            }
            this.renderingOptions = resultOpts;

            return resultOpts;
        }

        /// <summary>
        /// Gets or sets a boolean indicating if the plot's own AcMapMap may be made the current working map when rendering
        /// has finished and no main map is available.
        /// </summary>
        public Boolean LoadPlotDisplayModel
        {
            get { return this.loadPlotDisplayModel; }
            set { this.loadPlotDisplayModel = value; }
        }

        /// <summary>
        /// Provides read-only access to the internally used PltPlotDwg instance which combines plot data with the AutoCAD <c>Document</c> instance,
        /// which will display the plot's rendering.
        /// </summary>
        public PltPlotDwg PlotDwg
        {
            get { return this.plotDwg; }
        }

        public IPlotBase PlotBase
        {
            get { return this.plotBase; }
        }

        /// <summary>
        /// Lets the caller configure the working map which is made current once rendering has finished. If no map has been
        /// specified, the main map, the plot's map or the map that was current when rendering was initiated is used.
        /// </summary>
        public AcMapMap CurrentMap
        {
            get { return this.renderCurrentMap; }
            set { this.renderCurrentMap = value; }
        }

        public ICollection<IDisplayModelRepository> DisplayModelLookupRepositories
        {
            get
            {
                // Created lazily, seeded with the graphics generator's own repository. Callers may
                // add further repositories through the returned collection.
                if (null == knownDmRepositories)
                {
                    knownDmRepositories = new List<IDisplayModelRepository>();
                    this.knownDmRepositories.Add(GraphicsGeneratorFactory.Instance.DisplayModelRepository);
                }
                return knownDmRepositories;
            }
        }

        /// <summary>
        /// Raised before the title block variables are written to the drawing
        /// </summary>
        public event TbVariablePlotEventHandler TbVariableInitializing;

        /// <summary>
        /// Raised whenever the display model map of a plot map has been loaded
        /// </summary>
        public event DisplayModelMapLoadedEventHandler DisplayModelMapLoaded;

        /// <summary>
        /// Configures the given map either to be actively loaded from its own resource place holder or to keep any
        /// already present current display information (= redline data)
        /// </summary>
        /// <param name="plotMap">IPlotMap instance belonging to the plot-template. Has to be present in rendered plot, too</param>
        /// <param name="loadDisplayModel">Boolean which flags if the DisplayModel should be used or ignored. On true the display data will be loaded,
        /// on false either the currently available data will be kept (in case of newly created AcMapMaps) or simply the map will be ignored </param>
        public void SetLoadMapDisplayModel(IPlotMap plotMap, Boolean loadDisplayModel)
        {
            if (null == plotMap)
                throw new ArgumentNullException("plotMap");

            if (!plotMap.Parent.Equals(plotBase))
                throw new ArgumentException("The IPlotMap's parent plot(-template) doesn't refer to the same instance this renderer works on", "plotMap");

            // Maps are keyed by DrawIndex, not by FID. DrawIndex 0 marks the cover map elsewhere
            // in this class.
            long fid = plotMap.DrawIndex;

            // Enabling a map also drops any associated map, because an association would otherwise
            // exclude the map again.
            if (loadDisplayModel)
            {
                excludedMaps.Remove(fid);
                SetAssociatedDmMap(plotMap, null);
            }
            else
            {
                excludedMaps.Put(fid);
            }
        }

        /// <summary>
        /// Permits globally setting all plot map display models to be loaded or excluded from rendering. Map-individual display behavior
        /// configuration does not take precedence over this setting. To turn a one single map only back into the rendering process 
        /// one has to use SetLoadMapDisplayModel()
        /// </summary>
        /// <param name="loadDisplayModels"></param>
        public void SetLoadAllMapDisplayModels(Boolean loadDisplayModels)
        {
            // Per-map exclusions are always discarded. Loading all maps also clears the
            // associations, while excluding all adds every current map's DrawIndex.
            this.excludedMaps.Clear();
            if (loadDisplayModels)
            {
                this.associatedDmMaps.Clear();
            }
            else
            {
                foreach (IPlotMap plotMap in plotBase.Maps)
                    excludedMaps.Add(plotMap.DrawIndex);
            }
        }

        /// <summary>
        /// Retrieves the boolean which flags if a map's display model will be loaded during rendering.
        /// <para/>
        /// This setting defaults to true, unless the caller specifically called SetLoadAllMapDisplayModels()
        /// with a false parameter or SetLoadMapDisplayModel() on a single map using a false parameter on
        /// the latter one. 
        /// </summary>
        /// <param name="plotMap"></param>
        public Boolean GetLoadMapDisplayModel(IPlotMap plotMap)
        {
            if (null == plotMap)
                throw new ArgumentNullException("plotMap");

            if (!plotMap.Parent.Equals(plotBase))
                throw new ArgumentException("The IPlotMap's parent plot(-template) doesn't refer to the same instance this renderer works on", "plotMap");

            long fid = plotMap.DrawIndex;

            return (!excludedMaps.Contains(fid));
        }

        /// <summary>
        /// Associates a display model map already contained in this plot object with the given target map within a new 
        /// drawing or a pre-existent drawing which already contains this map.
        /// In the latter case actually the AcMapMap instance in question is clean-wiped to make room for this kind of 
        /// dynamic map re-use method. This method is especially usefull for display scenarios where other (map bookmark)
        /// maps should be inserted into an existing display/plot drawing in order to show the map data in an existing UI
        /// setup, which is implied by the plot-/map-templates passed to these bookmarks.
        /// </summary>
        /// <param name="plotMap"></param>
        /// <param name="dmMap"></param>
        public void SetAssociatedDmMap(IPlotMap plotMap, AcMapMap dmMap)
        {
            if (null == plotMap)
                throw new ArgumentNullException("plotMap");
            if (!plotMap.Parent.Equals(plotBase))
                throw new ArgumentException("The IPlotMap's parent plot(-template) doesn't refer to the same instance this renderer works on", "plotMap");

            long fid = plotMap.DrawIndex;

            if (null == dmMap)
            {
                this.associatedDmMaps.Remove(fid);
            }
            else
            {
                // Put returns false when the key exists, and the indexer then overwrites it. So
                // the newest association wins.
                if (!this.associatedDmMaps.Put(fid, dmMap))
                {
                    this.associatedDmMaps[fid] = dmMap;
                }
                //An associated displaymodel map means that we don't want an internal plot or dataset to kick in for the given
                //plotMap and to avoid double-loading the display model we turn off the corresponding flag.
                SetLoadMapDisplayModel(plotMap, false);
            }
        }

        /// <summary>
        /// Gets the target AutoCAD-map of the given plotMap entity. When returning null that means that the
        /// map has not been associated with any target map in the given AutoCAD document.
        /// </summary>
        /// <param name="plotMap"></param>
        /// <returns></returns>
        public AcMapMap GetAssociatedDmMap(IPlotMap plotMap)
        {
            AcMapMap dmMap = null;

            if (null == plotMap)
                throw new ArgumentNullException("plotMap");
            if (!plotMap.Parent.Equals(plotBase))
                throw new ArgumentException("The IPlotMap's parent plot(-template) doesn't refer to the same instance this renderer works on", "plotMap");

            long fid = plotMap.DrawIndex;

            dmMap = null;
            // TryGetValue leaves dmMap null when there is no association, and null is returned for
            // such a map.
            associatedDmMaps.TryGetValue(fid, out dmMap);
            return dmMap;
        }

        /// <summary>
        /// This method is reading/validating from the passed IPlotBase entity, prepares its internal
        /// state accordingly, and then renders the plot and all of its data into a new or preexistent
        /// drawing made available to the application in your AutoCAD main session.
        /// </summary>
        public void Render()
        {
            try
            {
                RenderInternal();
            }
            finally
            {
                this.TbVariableInitializing = null;
                this.DisplayModelMapLoaded = null;

                // Undo is only re-enabled if it was on before Render disabled it. A database that
                // had undo off stays off.
                if (this.plotDwgUndoRecordingEnabled && (null != this.disabledUndoRecordingDatabase))
                {
                    this.disabledUndoRecordingDatabase.DisableUndoRecording(false); //Reenable undo recording
                }
                this.plotDwgUndoRecordingEnabled = false;
                this.disabledUndoRecordingDatabase = null;
            }
        }

        private void RenderInternal()
        {
            this.used = true;


            //Check if executing Application as UI is avaialble is absolutely necessary to get the overruling to work!
            if (!Application.DocumentManager.IsApplicationContext)
            {
                throw new NotInApplicationContextException();
            }
            //Also make sure the app is in a Quiescent state
            if (!Application.IsQuiescent)
            {
                throw new ApplicationNotQuiescentException();
            }

            PltProgressBar newProgressBar = null;
            if (this.showProgressBar)
            {
                newProgressBar = new PltProgressBar();
                this.progressBar = newProgressBar;
            }

            // A null progress bar is allowed. Using skips disposal, and every UpdateRenderStatus
            // call does nothing without a bar.
            using (newProgressBar)
            {
                String plotName = this.plotBase.Name;

                //--> 0% - Determining some basics
                UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_InitPlotRendering"), plotName), 0);

                IPlotConnection plotConnection = this.plotBase.Connection;
                PltAutoCadConnector autocadConnector = PltAutoCadConnector.GetCurrent(plotConnection);

                PltPlotRenderingEventArgs eventArgs = new PltPlotRenderingEventArgs(this, this.plotBase);
                autocadConnector.OnPlotRendering(eventArgs);
                //Stop the rendering process if the event handler did not continue
                if (eventArgs.Cancel)
                {
                    this.renderingCanceled = true;
                    PltPlotRenderingCanceledEventArgs eventArgs2 = new PltPlotRenderingCanceledEventArgs(this, this.plotBase);
                    autocadConnector.OnPlotRenderingCanceled(eventArgs2);
                    return;
                }

                //--> 0-2% - Inspecting plot data input
                UpdateRenderStatus(PltResources.Instance.GetString("msg_InspectingAndValidatingPlot"), int.MinValue);
                ValidatePlot();
                UpdateRenderStatus(null, 2);

                //--> 2-5% - Shared setup of all modes
                if ((null == plotDwg) || (0 == ((int)this.renderingOptions & (int)RenderingModeOptions.ReuseDrawing)))
                {
                    UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_RenderingIntoNewDwg"), plotName), int.MinValue);
                    //None given: start rendering into new drawing from default AutoCad drawing template 
                    this.plotDwg = autocadConnector.OpenNewPlotDwg(this.plotBase);
                }
                UpdateRenderStatus(PltResources.Instance.GetString("msg_PreparingDisplayData"), 5);

                Document acadDoc = plotDwg.AcadDocument;
                Database tempDb = acadDoc.Database;

                //Activate the given document
                autocadConnector.ActiveDocument = acadDoc;

                //Disable undo recording
                this.plotDwgUndoRecordingEnabled = tempDb.UndoRecording;
                if (this.plotDwgUndoRecordingEnabled)
                {
                    tempDb.DisableUndoRecording(true);
                }
                this.disabledUndoRecordingDatabase = tempDb;

                AcMapMap originalCurrentMap;
                // The current map is read under a document lock and kept, so it can be restored
                // when no other current map applies.
                using (PltDocumentLocker locker = new PltDocumentLocker(acadDoc, false))
                {
                    originalCurrentMap = AcMapMapManagementService.GetInstance(acadDoc.Database).CurrentMap;
                }

                //Initial Plot TB variables
                PlotTBVariableHelper pltTbVarHlpr = new PlotTBVariableHelper();
                IPlotBase plot = this.plotBase;

                TbVariablePlotEventArgs argsTbVars = new TbVariablePlotEventArgs(pltTbVarHlpr.GetDefaultTBVariables(plot));
                this.OnTbVariableInitializing(argsTbVars);

                //Let TB variables be written unless a handler canceled it
                if (!argsTbVars.Cancel)
                    pltTbVarHlpr.WriteTBVariable(plotConnection.Connection, argsTbVars.Variables);

                //Initializing TB overruling engine/controller
                InitializeOverruling();

                //Detach the document's plot dwg unless it is to be kept attached
                if (0 == ((int)this.renderingOptions & (int)RenderingModeOptions.KeepPlotDrawingAttached))
                {
                    autocadConnector.DetachPlotDwg(this.plotDwg);
                }

                IList<KeyValuePair<IPlotMap, IDisplayModelMap>> orderedDisplayModelMaps = null;
                IDictionary<long, AcMapMap> associatedMaps = LoadAllDisplayModels(ref orderedDisplayModelMaps);

                using (PltExternalDrawingRepository drawingRepository = new PltExternalDrawingRepository(this.plotDwg))
                {
                    HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruled = RenderPlaceHolderBlocks(drawingRepository, associatedMaps, orderedDisplayModelMaps);

                    HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruledModelSpace = null;

                    if (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.AppendMapPreview))
                    {
                        toBeOverruledModelSpace = CreateMapsModelSpacePreview(drawingRepository, associatedMaps);
                    }
                    else
                    {
                        //When not creating the overview it's not necessary to create an Overlay in Model Space, to make things faster we
                        //just "assign" an empty map
                        toBeOverruledModelSpace = new HashMap<IPlotMap,PltDisplayModelMapBlockRefDescriptor>();
                    }

                    if (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.ApplyDrawingRotation))
                    {
                        UpdateRenderStatus(PltResources.Instance.GetString("msg_ApplyingDwgRotation"), 75);
                        this.plotDwg.PlotUcsView = true;
                    }
                    else
                    {
                        UpdateRenderStatus(PltResources.Instance.GetString("msg_LeaveCurrentDwgRotationUntouched"), 75);
                    }

                    //--> 75-85% - Create Paperspace layout including floating vport
                    String msgCreateLayout = PltResources.Instance.GetString("msg_CreatingLayout");
                    UpdateRenderStatus(msgCreateLayout, int.MinValue);

                    PltPlotLayout layout = null;
                    if (this.createPaperSpaceLayout)
                    {
                        layout = this.CreateLayout(associatedMaps, toBeOverruled);

                        if (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.CreateViewportBackground))
                        {
                            CreateViewportBackgrounds(layout);
                        }
                    }

                    UpdateRenderStatus(null, 85);

                    //--> 85-100% - Assign RefBlock overlays
                    ApplyBlockOverrules(toBeOverruledModelSpace, toBeOverruled, layout);

                    String msgRegenerateDrawing = PltResources.Instance.GetString("msg_RegeneratingDwgContent");
                    UpdateRenderStatus(msgRegenerateDrawing, int.MinValue);

                    //Switch back to the document's original map as current
                    SetCurrentMap(associatedMaps, originalCurrentMap);

                    //Switch to drawing view (this has to be done BEFORE the regen!)
                    this.plotDwg.SwitchView(((layout == null) || (!this.switchToLayout)) ? true : false);

                    //Do the regen - we need this to happen AFTER all modifications are done in terms of Viewport creation etc.,
                    //to force AutoCAD to recalculate the necessary data
                    this.plotDwg.FullRegen(((toBeOverruledModelSpace.Count == 0) && (toBeOverruled.Count == 0)) ? false : true);

                    UpdateRenderStatus(PltResources.Instance.GetString("msg_FinishRendering"), 100);

                    if (this.setMarkPlotRendered)
                    {
                        // Runs only after a successful render. The in-use flag stays set if
                        // anything throws first.
                        plot.InUse = false;
                    }

                    PltPlotRenderedEventArgs postRendeingEvntArgs = new PltPlotRenderedEventArgs(this.plotDwg);
                    autocadConnector.OnPlotRendered(postRendeingEvntArgs);
                }
            }
        }

        private void ValidatePlot()
        {
            IAttributeValidator validator = ValidatorFactory.CreateAttributeValidator(this.plotBase);
            // All attributes are checked, and the first error stops validation.
            validator.ModifiedOnly = false; //Verify all attributes - we need them for a full rendering
            validator.AbortOnFirstError = true;
            validator.ValidateEntity();

            // Throws on the first collected message, so at most one error reaches the caller.
            foreach (String errorMessage in validator.ValidationErrors)
                throw new PlotDataInvalidException(errorMessage);
        }

        /// <summary>
        /// Draws the given display model maps into the plot drawing and associates each newly created AcMapMap with
        /// the feature id it was rendered for.
        /// </summary>
        /// <param name="startDrawingInCurrentMap"></param>
        /// <param name="plotOrMapFidToAcMap"></param>
        /// <param name="orderedDisplayModelMaps"></param>
        /// <param name="unhandledDisplayModelMaps"></param>
        private void RenderIntoDwg(Boolean startDrawingInCurrentMap,
            IDictionary<long, AcMapMap> plotOrMapFidToAcMap,
            List<KeyValuePair<IDisplayModelMap, long>> orderedDisplayModelMaps,
            IList<KeyValuePair<IPlotMap, IDisplayModelMap>> unhandledDisplayModelMaps)
        {
            //Get a list of all DisplayModelMaps
            int rgb = 0;
            List<IDisplayModelMap> mapsRegularAssignment = new List<IDisplayModelMap>();
            foreach (KeyValuePair<IDisplayModelMap, long> kvp in orderedDisplayModelMaps)
            {
                IDisplayModelMap dmMap = kvp.Key;
                mapsRegularAssignment.Add(dmMap);
                rgb += dmMap.Layers.Count;
            }

            Boolean renderUnhandledMaps = ((null != unhandledDisplayModelMaps) && (unhandledDisplayModelMaps.Count > 0));
            Boolean appendMapPreview = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.AppendMapPreview));
            // Progress share by mode. With no unhandled maps and no preview, DM drawing gets the
            // whole way to 75%. With both, it gets a third. With one of them, half. For example,
            // from 15%: 60, 20 or 30 points.
            Boolean multiMapModeAutoHandling = ((!renderUnhandledMaps) && (!appendMapPreview)) ? true : false;
            Boolean multiMapModeMergeToPlotDm = (renderUnhandledMaps && appendMapPreview) ? true : false;
            MultiHashMap<IDisplayModelMap, String, List<String>> qualifiedDmLayersByDmMaps = null;

            EventHandler<GraphicsGeneratorLayerEventArgs> layerGeneratingEventHandler = null;

            IGraphicsGenerator gg = GraphicsGeneratorFactory.Instance;

            try
            {
                PltProgressBar bar = this.progressBar;
                if (null != bar)
                {
                    int originalProgressPercentage = bar.ProgressPercentage;

                    //Remember the totals
                    this.remainingLayers = rgb;
                    this.totalLayers = rgb;
                    this.renderStartPercentage = originalProgressPercentage;
                    int tdiff = (75 - originalProgressPercentage);
                    if (multiMapModeAutoHandling)
                    {
                        this.renderPercentageDiff = tdiff;
                    }
                    else if (multiMapModeMergeToPlotDm)
                    {
                        this.renderPercentageDiff = tdiff / 3;
                    }
                    else
                    {
                        this.renderPercentageDiff = tdiff / 2;
                    }

                    layerGeneratingEventHandler = new EventHandler<GraphicsGeneratorLayerEventArgs>(HandleLayerRendering);
                    gg.LayerGenerating += layerGeneratingEventHandler;
                }

                //Save the generator's original state
                Int32? originalDocEditMode = gg.DocumentEditMode;
                Boolean originalZoomAfterDraw = gg.ZoomAfterDraw;

                //Extra code in order to retrieve the newly created DisplayModelMaps involved
                AcMapMapManagementService mapSvc = AcMapMapManagementService.GetInstance(plotDwg.AcadDocument.Database);
                MapAddedHandler mapAddedEventHandler = null;
                List<AcMapMap> currentNewMaps = new List<AcMapMap>();
                try
                {
                    gg.ZoomAfterDraw = false;
                    // Edit mode 0 draws into model space. Any other setting uses mode 1.
                    gg.DocumentEditMode = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.RenderInModelSpace)) ? 0 : 1;

                    //obtain newly inserted DisplayModelMap instances
                    mapAddedEventHandler = new MapAddedHandler(HandleAcMapMapAdded);
                    mapSvc.MapAdded += mapAddedEventHandler;

                    // When drawing starts in the current map, that map is added to the bucket too,
                    // so its temporary feature id is reset afterwards.
                    if (startDrawingInCurrentMap)
                    {
                        using (PltDocumentLocker locker = new PltDocumentLocker(plotDwg.AcadDocument, false))
                        {
                            currentNewMaps.Add(mapSvc.CurrentMap);
                        }
                    }
                    // The bucket must be registered before DrawMapsToDwg. HandleAcMapMapAdded only
                    // records maps added while the bucket is listed.
                    AddNewAcMapBucketList(currentNewMaps);

                    qualifiedDmLayersByDmMaps
                        = gg.DrawMapsToDwg(mapsRegularAssignment, plotDwg.AcadDocument, startDrawingInCurrentMap);
                }
                finally
                {
                    //Reestablish the generator's original state
                    gg.ZoomAfterDraw = originalZoomAfterDraw;
                    gg.DocumentEditMode = originalDocEditMode;

                    //Cleanup multimaps monitoring
                    RemoveNewAcMapBucketList(currentNewMaps);
                    if (null != mapAddedEventHandler)
                    {
                        mapSvc.MapAdded -= mapAddedEventHandler;
                    }

                    //Clean temporary fid storage from added maps
                    foreach (AcMapMap currentAcMap in currentNewMaps)
                    {
                        // -1 clears the temporary title-block feature id on every map collected
                        // during drawing. The final ids are set below.
                        currentAcMap.SetTbFeatureId(plotDwg.AcadDocument, -1);
                    }
                }

                UpdateRenderStatus(PltResources.Instance.GetString("msg_DmRenderingDoneRetrievingMaps"), (renderPercentageDiff + renderStartPercentage));
            }
            finally
            {
                if (null != layerGeneratingEventHandler)
                {
                    gg.LayerGenerating -= layerGeneratingEventHandler;
                }

                //Reset progress bar memory
                this.totalLayers = -1;
                this.remainingLayers = -1;
                this.renderStartPercentage = -1;
                this.renderPercentageDiff = -1;
            }

            //Associate AcMapMaps with fids
            using (PltDocumentLocker locker = new PltDocumentLocker(this.plotDwg.AcadDocument, false, false))
            {
                foreach (IDisplayModelMap persistentDisplayModelMap in mapsRegularAssignment)
                {
                    ICollection<String> mapNames = qualifiedDmLayersByDmMaps[persistentDisplayModelMap];

                    long fid = orderedDisplayModelMaps[0].Value;
                    orderedDisplayModelMaps.RemoveAt(0);

                    //Only the first map name is used
                    String mapName = null;
                    foreach (String onlymapName in mapNames)
                    {
                        mapName = onlymapName;
                        break;
                    }
                    AcMapMap acMap = (AcMapMap)AcMapMapManagementService.GetInstance(plotDwg.AcadDocument.Database).GetMaps().GetItem(mapName);

                    //Free temporary space for next round-trip
                    qualifiedDmLayersByDmMaps.DeleteValue(persistentDisplayModelMap, mapName);

                    //Keep the value for later display settings
                    plotOrMapFidToAcMap[fid] = acMap;

                    acMap.SetTbFeatureId(this.plotDwg.AcadDocument, fid);
                }
            }
        }

        /// <summary>
        /// Configures the rendering process w.r.t. switching and loading each plot map's prefered
        /// AutoCAD map and all existing ones of type DisplayModelMap for the plot-document.
        /// </summary>
        /// <param name="emptyMap"></param>
        /// <param name="plotOrMapFidToAcMap"></param>
        /// <param name="orderedDisplayModelMaps"></param>
        /// <param name="unhandledDisplayModelMaps">Collects all display model maps which can't be rendered as AutoCAD maps</param>
        /// <returns></returns>
        private Boolean ConfigurePlotMapRendering(AcMapMap emptyMap, IDictionary<long, AcMapMap> plotOrMapFidToAcMap,
            List<KeyValuePair<IDisplayModelMap, long>> orderedDisplayModelMaps, IList<KeyValuePair<IPlotMap, IDisplayModelMap>> unhandledDisplayModelMaps)
        {
            // Returns true when an associated map has the same name as the map that was current at
            // entry.
            long plotFid = plotBase.Feature.FID;

            AcMapMap plotCenteredMap = AcMapMapManagementService.GetInstance(plotDwg.AcadDocument.Database).CurrentMap;

            Boolean save_LastMapChoice = false;

            Boolean keepNonMatchingMapsEmpty = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.EmptyMapIfMatchFails)) ? true : false;
            Boolean showOnlyCoverLayers = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.ShowCoverLayersOnly)) ? true : false;
            Boolean keepLayers = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.KeepLayers)) ? true : false;

            int mphCount = plotBase.Maps.Count;
            // With no map placeholders, progress jumps straight to 15% and nothing is configured.
            if (0 == mphCount)
            {
                UpdateRenderStatus(PltResources.Instance.GetString("msg_NoMapsToRender"), 15);
                return save_LastMapChoice;
            }

            int tidbit = 0;
            if (mphCount > 0)
            {
                PltProgressBar bar = this.progressBar;
                if (null != bar)
                {
                    int originalProgressPercentage = bar.ProgressPercentage;
                    // Spreads the progress up to 15% evenly over the maps. For example, 5% and 4
                    // maps gives steps of 2. The cover map takes no step.
                    tidbit = (int)(((double)(15 - originalProgressPercentage)) / ((double)mphCount));
                }
            }

            foreach (IPlotMap plotMap in plotBase.Maps)
            {
                long drawIndex = plotMap.DrawIndex;
                long fid = plotMap.Feature.FID;

                // DrawIndex 0 is the plot cover map. It decides the rendering region, so it gets
                // the document's coordinate system.
                Boolean isThePlotCoverMap = (0L == drawIndex);
                if (!isThePlotCoverMap)
                {
                    this.UpdateRenderStatusStep(null, tidbit);
                }

                UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_InspectingMph"), drawIndex), int.MinValue);

                // Branch order matters. An explicit association beats exclusion, exclusion beats a
                // missing display model capture, and only then is the display model loaded.
                AcMapMap associatedDmMap = null;
                if (associatedDmMaps.TryGetValue(drawIndex, out associatedDmMap))
                {
                    plotOrMapFidToAcMap.Add(fid, associatedDmMap);
                    if (!save_LastMapChoice)
                    {
                        if (plotCenteredMap.Name.Equals(associatedDmMap.Name, StringComparison.Ordinal))
                        {
                            save_LastMapChoice = true;
                        }
                    }
                }
                else if (this.excludedMaps.Contains(drawIndex))
                {
                    // With KeepLayers, an excluded or empty cover map gets no map at all, so the
                    // plot's own display model stays in charge.
                    if (!isThePlotCoverMap || !keepLayers)
                    {
                        // emptyMap is passed by ref, yet AssignMap never writes it back. Each call
                        // without keepNonMatchingMapsEmpty therefore creates its own new map while
                        // emptyMap stays null.
                        this.AssignMap(plotOrMapFidToAcMap, fid, ref emptyMap, keepNonMatchingMapsEmpty);
                    }
                }
                else if (!plotMap.IsCaptureDefined(CaptureDefinitions.DisplayModelMapMask))
                {
                    //Display an empty map
                    if (!isThePlotCoverMap || !keepLayers)
                    {
                        this.AssignMap(plotOrMapFidToAcMap, fid, ref emptyMap, keepNonMatchingMapsEmpty);
                    }
                }
                else
                {
                    //Load associated map from plotMap data
                    IPlotDisplayModelInfo dmInfo = plotMap.DisplayModel;

                    UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_LoadingMphDisplayModel"), drawIndex), int.MinValue);

                    IDisplayModel plotDisplayModel = PltApiUtils.LoadDisplayModel(plotMap.Connection.Document.Application, dmInfo.DisplayModel);
                    IDisplayModelMap displayModelMap = GetDisplayModelMap(plotDisplayModel, dmInfo.DisplayModelMap);
                    if (null == displayModelMap)
                    {
                        throw new MapPlaceHolderInvalidException(plotMap, InvalidMapPlaceHolderConfigType.DisplayModelMap);
                    }

                    if (isThePlotCoverMap)
                    {
                        //Overwrite target CS with the document's CS
                        this.SetDisplayModelMapTargetCsToDocumentCs(displayModelMap);

                        if (keepLayers)
                        {
                            //Apply cover filter
                            if (showOnlyCoverLayers)
                            {
                                PltApiUtils.ApplyPlotFilter(this.plotBase, displayModelMap, plotMap.PlotCapture);
                            }

                            // With KeepLayers, the cover map is merged into the plot's display
                            // model. That model must be the first list entry, carrying the plot
                            // FID. Otherwise this throws.
                            if (orderedDisplayModelMaps.Count > 0)
                            {
                                //All plot-map DM-assignment mods will combine into this one - must always be the first call
                                KeyValuePair<IDisplayModelMap, long> plotMapMergeBase = orderedDisplayModelMaps[0];
                                if (plotMapMergeBase.Value == this.plotBase.Feature.FID)
                                {
                                    plotMapMergeBase.Key.Merge(displayModelMap);
                                    continue;
                                }
                                else
                                {
                                    throw new NotImplementedException("Unsupported configuration - first list entry has to be the plot's display model");
                                }
                            }

                            KeyValuePair<IDisplayModelMap, long> kvp = new KeyValuePair<IDisplayModelMap, long>(displayModelMap, plotFid);
                            orderedDisplayModelMaps.Add(kvp);
                        }
                        else
                        {
                            //Assure an AcMapMap is set to null
                            plotOrMapFidToAcMap.Add(fid, null);

                            KeyValuePair<IDisplayModelMap, long> kvp = new KeyValuePair<IDisplayModelMap, long>(displayModelMap, fid);
                            orderedDisplayModelMaps.Add(kvp);

                            if (showOnlyCoverLayers)
                            {
                                PltApiUtils.ApplySpatialFilterToPlotMap(plotMap, displayModelMap);
                            }
                        }
                    }
                    else
                    {
                        // Only display models in the document's coordinate system are drawn as
                        // AutoCAD maps. The rest go to the unhandled list and are inserted as
                        // blocks.
                        if (CanBeRenderedAsAcMapMap(displayModelMap))
                        {
                            plotOrMapFidToAcMap.Add(fid, null);

                            if (showOnlyCoverLayers)
                            {
                                PltApiUtils.ApplySpatialFilterToPlotMap(plotMap, displayModelMap);
                            }

                            KeyValuePair<IDisplayModelMap, long> kvp = new KeyValuePair<IDisplayModelMap, long>(displayModelMap, fid);
                            orderedDisplayModelMaps.Add(kvp);
                        }
                        else
                        {
                            if (showOnlyCoverLayers)
                            {
                                PltApiUtils.ApplySpatialFilterToPlotMap(plotMap, displayModelMap);
                            }

                            KeyValuePair<IPlotMap, IDisplayModelMap> unhandled = new KeyValuePair<IPlotMap, IDisplayModelMap>(plotMap, displayModelMap);
                            unhandledDisplayModelMaps.Add(unhandled);
                        }

                        this.OnDisplayModelMapLoaded(new DisplayModelMapLoadedEventArgs(plotMap, displayModelMap));
                    }
                }
            }

            return save_LastMapChoice;
        }

        /// <summary>
        /// Loads the display models of the plot's map place holders and draws those the drawing can show as
        /// maps (in the document's coordinate system) into the plot drawing; the others are handed back to be
        /// inserted as blocks. Returns the AutoCAD map of each plot map (by FID) and of the plot itself: the
        /// plot's map is the one drawn for its cover map (or the one the cover map was merged into), else a
        /// new empty map.
        /// </summary>
        private IDictionary<long, AcMapMap> LoadAllDisplayModels(ref IList<KeyValuePair<IPlotMap, IDisplayModelMap>> unhandledDisplayModelMaps)
        {
            IDictionary<long, AcMapMap> plotOrMapFidToAcMap = new Dictionary<long, AcMapMap>();
            List<KeyValuePair<IDisplayModelMap, long>> orderedDisplayModelMaps = new List<KeyValuePair<IDisplayModelMap, long>>();
            unhandledDisplayModelMaps = new List<KeyValuePair<IPlotMap, IDisplayModelMap>>();
            long plotFid = this.plotBase.Feature.FID;

            AcMapMap emptyMap = null;
            Boolean currentMapIsAssociated = ConfigurePlotMapRendering(emptyMap, plotOrMapFidToAcMap, orderedDisplayModelMaps, unhandledDisplayModelMaps);
            ValidateDmMapsCs(plotOrMapFidToAcMap);

            if (0 != orderedDisplayModelMaps.Count)
            {
                // The first display model goes into the current map only when that map is empty and no
                // associated map of this plot.
                Boolean startDrawingInCurrentMap;
                using (PltDocumentLocker locker = new PltDocumentLocker(plotDwg.AcadDocument, false, false))
                {
                    AcMapMap currentMap = AcMapMapManagementService.GetInstance(plotDwg.AcadDocument.Database).CurrentMap;
                    startDrawingInCurrentMap = !currentMapIsAssociated && (0 == currentMap.GetLayers().Count);
                }
                RenderIntoDwg(startDrawingInCurrentMap, plotOrMapFidToAcMap, orderedDisplayModelMaps, unhandledDisplayModelMaps);
            }

            AcMapMap plotMap;
            if (!plotOrMapFidToAcMap.TryGetValue(plotFid, out plotMap) || null == plotMap)
            {
                AcMapMap coverMap = null;
                foreach (IPlotMap map in this.plotBase.Maps)
                {
                    if (0L == map.DrawIndex)
                    {
                        plotOrMapFidToAcMap.TryGetValue(map.Feature.FID, out coverMap);
                        break;
                    }
                }
                if (null != coverMap)
                {
                    plotOrMapFidToAcMap[plotFid] = coverMap;
                }
                else
                {
                    AssignMap(plotOrMapFidToAcMap, plotFid, ref emptyMap, false);
                }
            }
            return plotOrMapFidToAcMap;
        }

        /// <summary>
        /// Puts a solid background hatch behind each viewport of the layout: the hatch covers the model area
        /// the viewport shows and is marked with the viewport's handle, so that the background hatch overrule
        /// draws it in that viewport only.
        /// </summary>
        private void CreateViewportBackgrounds(PltPlotLayout layout)
        {
            if (null == layout)
                throw new ArgumentNullException("layout");

            Document acadDoc = plotDwg.AcadDocument;
            foreach (PltPlotViewport viewport in layout.Viewports)
            {
                Polygon area = viewport.ModelSpaceViewExtents;
                using (PltDocumentLocker locker = new PltDocumentLocker(acadDoc))
                using (Transaction tr = acadDoc.TransactionManager.StartTransaction())
                {
                    Polyline outline = new Polyline();
                    int index = 0;
                    foreach (LinePoint point in area)
                    {
                        outline.AddVertexAt(index++, new Autodesk.AutoCAD.Geometry.Point2d(point.X, point.Y), 0, 0, 0);
                    }
                    outline.Closed = true;
                    ObjectId outlineId = PltApiUtils.AddToDatabase(outline, acadDoc.Database);

                    Hatch hatch = new Hatch();
                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                    PltApiUtils.AddToDatabase(hatch, acadDoc.Database);
                    ObjectIdCollection loop = new ObjectIdCollection();
                    loop.Add(outlineId);
                    hatch.AppendLoop(HatchLoopTypes.Outermost, loop);

                    PltXDataWriter writer = new PltXDataWriter(hatch);
                    writer.AddValue("ADSK_TOPOBASE_PLOT_ENTITY_TARGET_VIEWPORT_ID", viewport.ViewportObjectId.Handle.Value);
                    writer.WriteXDataStack();
                    tr.Commit();
                }
            }
        }

        private void ValidateDmMapsCs(IDictionary<long, AcMapMap> associatedMaps)
        {
            AcMapMap layoutCenteredMap = null;
            AcMapMap overviewMap = null;
            long layoutFid = plotBase.Feature.FID;
            associatedMaps.TryGetValue(layoutFid, out layoutCenteredMap);
            IPlotMap mainMap = plotBase.MainMap;
            if (null != mainMap)
            {
                long overviewFid = mainMap.Feature.FID;
                associatedMaps.TryGetValue(overviewFid, out overviewMap);
            }
        }

        private void ValidateMapCs(AcMapMap acMapMap)
        {
        }

        private Boolean CanBeRenderedAsAcMapMap(IDisplayModelMap plotMapDisplayModelMap)
        {
            String docCsCode = GetDocumentCsCode();

            String dmCsCode = ((DisplayModelMapType)plotMapDisplayModelMap.Definition).CoordinateSystem;

            return CodeEqualityComparer.Instance.Equals(docCsCode, dmCsCode);
        }

        private IDisplayModelMap GetDisplayModelMap(IDisplayModel displayModel, String mapResourceId)
        {
            // A display model holding a single map returns that map and ignores the resource id.
            // Otherwise a lookup by id may return null.
            if (displayModel.Maps.Count == 1)
            {
                return displayModel.Maps[0];
            }
            return displayModel[mapResourceId];
        }

        private void SetDisplayModelMapTargetCsToDocumentCs(IDisplayModelMap displayModelMap)
        {
            String docCsCode = GetDocumentCsCode();
            ((DisplayModelMapType)displayModelMap.Definition).CoordinateSystem = docCsCode;
        }

        /// <summary>
        /// The code is cached once resolved. A missing or empty WKT returns an empty string and
        /// isn't cached, so it is read again on each call.
        /// </summary>
        private String GetDocumentCsCode()
        {
            if (null != docCsCode)
            {
                return docCsCode;
            }

            ICsDescription csDescription = plotBase.Connection.Connection.DefaultCoordinateSystem;
            String wkt = (null == csDescription) ? null : csDescription.Wkt;
            if (String.IsNullOrEmpty(wkt))
            {
                return String.Empty;
            }

            try
            {
                CoordinateSystemFactory factory = new CoordinateSystemFactory();
                using (var coordinateSystems = factory.CoordinateSystems())
                {
                    using (var coordinateSystem = coordinateSystems.CreateFromWKT(wkt))
                    {
                        docCsCode = coordinateSystem.Name;
                    }
                }
                return docCsCode;
            }
            catch (CoordinateSystemException)
            {
                throw new DocumentWktUnsupportedException();
            }
        }

        private MeasuringUnit GetDocumentLengthUnit()
        {
            // 0 counts as "not yet read". A unit whose value is 0 would be fetched from the
            // connection again on every call.
            MeasuringUnit lengthUnit = docLengthUnit;
            if (0 != lengthUnit)
            {
                return lengthUnit;
            }

            lengthUnit = plotBase.Connection.Connection.GetUnit(MeasuringUnitType.Length);
            docLengthUnit = lengthUnit;
            return lengthUnit;
        }

        private void AssignMap(IDictionary<long, AcMapMap> allDmMaps, long fid, 
            ref AcMapMap emptyMap, Boolean keepEmptyDmMaps)
        {
            AcMapMap map = null;

            // When non-matching maps are kept empty, each FID gets its own new map. Otherwise the
            // given emptyMap is used, or a new one if it is null.
            if (keepEmptyDmMaps)
            {
                map = PltApiUtils.CreateNewMap(plotDwg.AcadDocument.Database);
            }
            else
            {
                map = emptyMap;
                if (null == map)
                {
                    map = PltApiUtils.CreateNewMap(plotDwg.AcadDocument.Database);
                }
            }
            // The FID is stored on the map before it is entered into the dictionary. An existing
            // entry for the FID is overwritten.
            map.SetTbFeatureId(plotDwg.AcadDocument, fid);
            if (!allDmMaps.ContainsKey(fid))
            {
                allDmMaps.Add(fid, map);
            }
            else
            {
                allDmMaps[fid] = map;
            }
        }

        private HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> RenderPlaceHolderBlocks(PltExternalDrawingRepository drawingRepository,
            IDictionary<long, AcMapMap> associatedMaps,
            IList<KeyValuePair<IPlotMap, IDisplayModelMap>> unhandledDisplayModelMaps)
        {
            //Create result map
            HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruled = new HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor>();

            //Inquire the number of available PlotMaps
            Int32 allRecordCount = unhandledDisplayModelMaps.Count;

            //Quit if there are no PlotMaps available
            if (0 == allRecordCount)
                return toBeOverruled;

            //Inquire the current Plot Progress
            Int32 originalProgressPercentage = 0;
            Int32 generationDiff = 0;
            PltProgressBar bar = this.progressBar;
            if (null != bar)
            {
                originalProgressPercentage = bar.ProgressPercentage;
                // When a preview follows, block insertion gets half of the progress span up to
                // 75%.
                Boolean paperOverlayRow = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.AppendMapPreview)) ? true : false;
                generationDiff = (75 - originalProgressPercentage);
                if (paperOverlayRow)
                {
                    generationDiff = generationDiff / 2;
                }
            }

            Int32 render = 0;

            PltDisplayModelMapBlockRefDescriptor refData = null;
            foreach (KeyValuePair<IPlotMap, IDisplayModelMap> kvp in unhandledDisplayModelMaps)
            {
                IPlotMap plotMap = kvp.Key;
                IDisplayModelMap displayModel = kvp.Value;

                // Progress is measured before each map is counted. For example, 3 maps over 30
                // points from 40% report 40, 50 and 60.
                UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_CreatingMphAutoCadBlock"), plotMap.DrawIndex), (Int32)(((double)generationDiff) / ((double)allRecordCount) * render + originalProgressPercentage));
                render++;

                drawingRepository.AddToRepository(plotMap, displayModel);

                //Insert MPH
                drawingRepository.InsertUnscaled(ref refData, plotMap, this.DisplayModelLookupRepositories);

                // Inserting a block can switch the active document. The plot drawing is made
                // active again before the next map.
                if (plotDwg.AcadDocument != Application.DocumentManager.MdiActiveDocument)
                    Application.DocumentManager.MdiActiveDocument = plotDwg.AcadDocument;

                toBeOverruled.Put(plotMap, refData);
            }

            return toBeOverruled;
        }

        private HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> CreateMapsModelSpacePreview(PltExternalDrawingRepository drawingRepository,
            IDictionary<long, AcMapMap> associatedMaps)
        {
            HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruled = new HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor>();

            if (0 == ((int)this.renderingOptions & (int)RenderingModeOptions.AppendMapPreview)) //None required
            {
                return toBeOverruled;
            }

            AcMapMap layoutMap = null;
            // A preview needs the plot's own AcMapMap. Without one, no preview overrules are
            // produced.
            if (!associatedMaps.TryGetValue(this.plotBase.Feature.FID, out layoutMap) || (null == layoutMap))
            {
                return toBeOverruled;
            }

            Boolean showOnlyCoverLayers = (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.ShowCoverLayersOnly));

            Int32 originalProgressPercentage = 0;
            Int32 generationDiff = 0;
            // The cover map is left out of the count, because the loop skips DrawIndex 0.
            Int32 allRecordCount = this.plotBase.Maps.Count - 1;
            PltProgressBar bar = this.progressBar;
            if (null != bar)
            {
                originalProgressPercentage = bar.ProgressPercentage;
                generationDiff = (75 - originalProgressPercentage);
            }

            Int32 render = 0;

            PltDisplayModelMapBlockRefDescriptor refData = null;
            foreach (IPlotMap plotMap in this.plotBase.Maps)
            {
                if (0L == plotMap.DrawIndex)
                    continue;

                UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_CreatingMphBlockPreview"), plotMap.DrawIndex), (Int32)(((double)generationDiff) / ((double)allRecordCount) * render + originalProgressPercentage));
                render++;

                if (!plotMap.IsCaptureDefined(CaptureDefinitions.DisplayModelMapMask))
                    continue;

                if (!drawingRepository.Contains(plotMap))
                    drawingRepository.AddToRepository(plotMap, showOnlyCoverLayers, this.DisplayModelLookupRepositories);

                //Insert MPH
                drawingRepository.InsertAsPreview(ref refData, plotMap, layoutMap, this.DisplayModelLookupRepositories);

                // Add is used here instead of Put. Each plot map appears once in Maps, so the keys
                // don't repeat.
                toBeOverruled.Add(plotMap, refData);
            }

            return toBeOverruled;
        }

        private void SetCurrentMap(IDictionary<long, AcMapMap> associatedMaps, AcMapMap originalCurrentMap)
        {
            AcMapMapManagementService svc = AcMapMapManagementService.GetInstance(plotDwg.AcadDocument.Database);
            using (PltDocumentLocker locker = new PltDocumentLocker(plotDwg.AcadDocument, false, false))
            {
                // Current map choice, in order: an explicit CurrentMap, then the main map, then
                // the plot's map (when LoadPlotDisplayModel or KeepLayers is set and the map isn't
                // null), and last the map current before rendering.
                if (null != renderCurrentMap)
                {
                    // SetCurrentMap is only called when the names differ, so the current map is
                    // never set again to itself.
                    if (!svc.CurrentMap.Name.Equals(renderCurrentMap.Name, StringComparison.Ordinal))
                    {
                        svc.SetCurrentMap(renderCurrentMap);
                    }
                }
                else
                {
                    IPlotMap mainMap = this.plotBase.MainMap;
                    AcMapMap mainCurrentMap = null;
                    //Switch to initial/MainMap
                    if ((null != mainMap) && associatedMaps.TryGetValue(mainMap.Feature.FID, out mainCurrentMap))
                    {
                        if (!svc.CurrentMap.Name.Equals(mainCurrentMap.Name, StringComparison.Ordinal))
                        {
                            svc.SetCurrentMap(mainCurrentMap);
                        }
                    }
                    else
                    {//Switch to the layout-configured AcMapMap itself if no usable MAIN_MAP is available
                        long fid = this.plotBase.Feature.FID;
                        AcMapMap nextCurrentMap = null;
                        if ((loadPlotDisplayModel || (0 != ((int)this.renderingOptions & (int)RenderingModeOptions.KeepLayers)))
                            &&(associatedMaps.TryGetValue(fid, out nextCurrentMap))
                            &&(null != nextCurrentMap)
                        )
                        {
                            if (!svc.CurrentMap.Name.Equals(nextCurrentMap.Name, StringComparison.Ordinal))
                            {
                                svc.SetCurrentMap(nextCurrentMap);
                            }
                        }
                        else
                        {//Restore the document's original current map
                            if (!svc.CurrentMap.Name.Equals(originalCurrentMap.Name, StringComparison.Ordinal))
                            {
                                svc.SetCurrentMap(originalCurrentMap);
                            }
                        }
                    }
                }
            }
        }

        private PltPlotLayout CreateLayout(IDictionary<long, AcMapMap> associatedMaps,
            HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruled)
        {
            if (!createPaperSpaceLayout)
                return null;

            //Find the proper viewport layer and create it if it currently doesn't exist
            LayerTableRecord viewportLayer = (new PltDwgInspector(plotDwg.AcadDocument)).GetViewportLayer(true);

            PltPlotLayout layout = plotDwg.GetPlotLayout(true, plotPaper);
            plotDwg.SwitchView(false);

            layout.ResetPaper(this.plotMarginOffsetX, this.plotMarginOffsetY);

            long plotFid = this.plotBase.Feature.FID;

            //Set up the drawing order
            IList<IPlotEntity> plotEntityDraworder = this.LayoutRenderingOrder;
            // The default order is added after the custom order. Every map and the plot get a
            // viewport, and processedFids keeps repeats from being drawn twice.
            foreach (IPlotEntity plotEntity in CreateDefaultLayoutRenderingOrder())
            {
                plotEntityDraworder.Add(plotEntity);
            }
            ICollection<Int64> processedFids = new Autodesk.Map.IM.Collections.Generic.HashSet<Int64>();

            //Process Draworder
            foreach (IPlotEntity plotEntity in plotEntityDraworder)
            {
                if (null == plotEntity)
                {
                    continue;
                }

                if (processedFids.Contains(plotEntity.Feature.FID))
                {
                    continue;
                }

                IPlotBase plotBase = plotEntity as IPlotBase;
                if (null != plotBase)
                {
                    // The indexer throws when the plot FID has no entry. A null entry makes
                    // CreatePlotLayoutFloatingVport throw.
                    AcMapMap acMapToUse = associatedMaps[plotFid];
                    CreatePlotLayoutFloatingVport(layout, viewportLayer, acMapToUse);
                    processedFids.Add(plotFid);
                }
                else
                {
                    IPlotMap plotMap = plotEntity as IPlotMap;
                    if (null == plotMap)
                        continue;

                    CreatePlotMapFloatingVport(layout, viewportLayer, plotMap, associatedMaps, toBeOverruled);
                    processedFids.Add(plotMap.Feature.FID);
                }
            }

            return layout;
        }

        /// <summary>
        /// Creates the default IPlotEntity rendering order which ist plotbase.Maps + IPlotBase.
        /// </summary>
        /// <returns></returns>
        private IList<IPlotEntity> CreateDefaultLayoutRenderingOrder()
        {
            List<IPlotEntity> result = new List<IPlotEntity>();
            foreach (IPlotMap plotMap in plotBase.Maps)
            {
                result.Add(plotMap);
            }
            result.Add(plotBase);

            return result;
        }

        private void FixVportDrawOrder(PltPlotLayout layout, ObjectIdCollection orderedVportIdCollection)
        {
            using (PltDocumentLocker dummyLocker = new PltDocumentLocker(plotDwg.AcadDocument, false))
            {
                Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = plotDwg.AcadDocument.TransactionManager;

                // A transaction is only started and committed when none is open. Otherwise the
                // work joins the caller's top transaction.
                using (Transaction tempTransaction = (null == tm.TopTransaction) ? tm.StartTransaction() : null)
                {
                    Database db = plotDwg.AcadDocument.Database;

                    layout.VerifyOpen(OpenMode.ForWrite, true);

                    ObjectId bltTblId = db.BlockTableId;
                    tm.GetObject(bltTblId, OpenMode.ForRead);

                    ObjectId blockRecordId = layout.AcadLayout.BlockTableRecordId;
                    ObjectId drawOrderId = ((BlockTableRecord)tm.GetObject(blockRecordId, OpenMode.ForWrite)).DrawOrderTableId;

                    DrawOrderTable dwgView = (DrawOrderTable)tm.GetObject(drawOrderId, OpenMode.ForWrite);

                    dwgView.SetRelativeDrawOrder(orderedVportIdCollection);

                    if (null != tempTransaction)
                    {
                        tempTransaction.Commit();
                    }
                }
            }
        }

        private void InitializeOverruling()
        {
            PltMapBlockOverruleController.IsOverruling = true;
            PltMapBlockOverruleController.ClearOverrules(plotDwg.AcadDocument);
            PltBackgroundHatchOverrule.IsOverruling = true;
        }

        private void ApplyBlockOverrules(HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> modelSpaceOverrules, HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> paperspaceOverrules, PltPlotLayout layout)
        {
            if ((null != paperspaceOverrules && paperspaceOverrules.Count != 0)
                ||
                (null != modelSpaceOverrules && modelSpaceOverrules.Count != 0)
            )
            {
                // Each model space overrule copies its descriptor, so controllers don't share one
                // descriptor instance.
                foreach (KeyValuePair<IPlotMap, PltDisplayModelMapBlockRefDescriptor> kvpMSLye in modelSpaceOverrules)
                {
                    PltDisplayModelMapBlockRefDescriptor mapLyeIdData = new PltDisplayModelMapBlockRefDescriptor(kvpMSLye.Value);
                    PltMapBlockOverruleController modelOverlay = new PltMapBlockOverruleController(plotDwg.AcadDocument, mapLyeIdData);
                    modelOverlay.AssociateWithModelSpace();
                }

                if (null == layout)
                {
                    foreach (KeyValuePair<IPlotMap, PltDisplayModelMapBlockRefDescriptor> kvpMPLye in paperspaceOverrules)
                    {
                        PltDisplayModelMapBlockRefDescriptor mapLyeIdData = new PltDisplayModelMapBlockRefDescriptor(kvpMPLye.Value);
                        PltMapBlockOverruleController paperOverlay = new PltMapBlockOverruleController(plotDwg.AcadDocument, mapLyeIdData);
                        ObjectId viewportId = ObjectId.Null;
                        // A null viewport id picks the default overlay.
                        paperOverlay.AssociateWithViewport(viewportId); //Without a viewport the default overlay will be used
                    }
                }
                else
                {
                    Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = plotDwg.AcadDocument.TransactionManager;
                    using (PltDocumentLocker locker = new PltDocumentLocker(plotDwg.AcadDocument, false))
                    using (Transaction transaction = tm.StartTransaction())
                    {
                        Layout plotLayout = layout.OpenLayout(OpenMode.ForRead);

                        foreach (KeyValuePair<IPlotMap, PltDisplayModelMapBlockRefDescriptor> kvpMPLye in paperspaceOverrules)
                        {
                            IPlotMap plotMap = kvpMPLye.Key;

                            PltDisplayModelMapBlockRefDescriptor mapLyeIdData = new PltDisplayModelMapBlockRefDescriptor(kvpMPLye.Value);
                            PltMapBlockOverruleController paperOverlay = new PltMapBlockOverruleController(plotDwg.AcadDocument, mapLyeIdData);

                            // A map with no viewport on the layout falls back to the default
                            // overlay, the same as when there is no layout.
                            Viewport viewport = layout.GetPlotMapViewport(plotMap, plotLayout);
                            if (null != viewport)
                            {
                                ObjectId viewportId = viewport.ObjectId;
                                paperOverlay.AssociateWithViewport(viewportId);
                                continue;
                            }
                            ObjectId viewportId2 = ObjectId.Null;
                            paperOverlay.AssociateWithViewport(viewportId2); //Without a viewport the default overlay will be used
                        }
                        transaction.Commit();
                    }
                }
            }
        }

        private AcMapMapViewport CreateMapViewport(IPlotEntity plotEntity, PltPlotViewport plotMapViewport, AcMapMap acMapForPlotMap, MeasuringUnit lengthUnit)
        {
            List<String> qualifiedHiddenLayers = null;
            AcMapMapViewport viewportMap = null;

            using (PltDocumentLocker locker = new PltDocumentLocker(plotDwg.AcadDocument, false, false))
            {
                qualifiedHiddenLayers = new List<String>();
                foreach (MgLayerBase acMapLayer in acMapForPlotMap.GetLayers())
                {
                    String fcName = acMapLayer.FeatureClassName;
                    if (String.IsNullOrEmpty(fcName))
                        continue;

                    // Only names of the form provider:object are inspected. Visible layers whose
                    // object is PLT_PLOT_COVER are hidden in the viewport.
                    String[] parts = fcName.Split(':');
                    if (2 != parts.Length)
                        continue;

                    String providerName = parts[0];
                    String schemaObject = parts[1];

                    if (String.IsNullOrEmpty(providerName) || String.IsNullOrEmpty(schemaObject))
                        continue;

                    if (acMapLayer.Visible && schemaObject.Equals("PLT_PLOT_COVER", StringComparison.InvariantCultureIgnoreCase))
                    {
                        qualifiedHiddenLayers.Add(acMapLayer.Name);
                    }
                }

                ObjectId mapViewportId = plotMapViewport.ViewportObjectId;
                viewportMap = AcMapMapViewport.GetInstance(mapViewportId);
                // A viewport not yet tied to a map is associated and then fetched again. If it
                // still can't be found, this throws.
                if (null == viewportMap)
                {
                    AcMapPrintLayout.AssociateViewportWithMap(mapViewportId, acMapForPlotMap);
                    viewportMap = AcMapMapViewport.GetInstance(mapViewportId);

                    if (null == viewportMap)
                    {
                        throw new PlotRenderingException();
                    }
                }
                else
                {
                    viewportMap.AssociatedMap = acMapForPlotMap;
                }
                viewportMap.HiddenLayers = qualifiedHiddenLayers;
            }

            return viewportMap;
        }

        private void CreatePlotLayoutFloatingVport(PltPlotLayout layout, LayerTableRecord viewportLayer, AcMapMap layoutMap)
        {
            if (null == layoutMap)
                throw new ArgumentNullException("layoutMap");

            PltPlotViewport layoutViewport = layout.CreateLayoutViewport(layoutMap, viewportLayer);
            // Viewports are locked, so panning or zooming inside them can't shift the plot
            // framing.
            layoutViewport.Locked = true;

            MeasuringUnit documentMu = GetDocumentLengthUnit();

            CreateMapViewport(this.plotBase, layoutViewport, layoutMap, documentMu);

            //Unless layers are kept, disable all non-plot layers which should be hidden
            if (0 == ((int)this.renderingOptions & (int)RenderingModeOptions.KeepLayers))
            {
                layoutViewport.FreezeAutoCadLayers(false, null, true);
            }
        }

        private void CreatePlotMapFloatingVport(PltPlotLayout layout, LayerTableRecord viewportLayer, 
            IPlotMap plotMap, IDictionary<long, AcMapMap> associatedMaps,
            HashMap<IPlotMap, PltDisplayModelMapBlockRefDescriptor> toBeOverruled)
        {
            AcMapMap acMapForPlotMap = null;

            Boolean isThePlotMap = (0L == plotMap.DrawIndex);
            // With KeepLayers, the cover map already lives in the plot's display model. It gets no
            // viewport of its own.
            if ((0 != ((int)this.renderingOptions & (int)RenderingModeOptions.KeepLayers)) && isThePlotMap)
                return;


            long fid = plotMap.Feature.FID;
            if (associatedMaps.TryGetValue(fid, out acMapForPlotMap))
            {
                // A null entry is a reserved FID that was never drawn, so it gets no viewport.
                if (null == acMapForPlotMap)
                    return;

                PltDisplayModelMapBlockRefDescriptor overlayRefDesc = null;
                Boolean allRefLayersSet = toBeOverruled.TryGetValue(plotMap, out overlayRefDesc);
                PltPlotViewport plotMapViewport = layout.CreatePlotMapViewport(plotMap, viewportLayer, acMapForPlotMap, allRefLayersSet);
                plotMapViewport.Locked = true;

                MeasuringUnit documentMu = GetDocumentLengthUnit();
                CreateMapViewport(plotMap, plotMapViewport, acMapForPlotMap, documentMu);

                // Other layers are frozen in non-cover viewports. Layers referenced by that map's
                // overrule block stay visible.
                if (!isThePlotMap)
                {
                    ObjectIdCollection refLayers = (null != overlayRefDesc) ? overlayRefDesc.AllRefLayerIds : null;
                    plotMapViewport.FreezeAutoCadLayers(false, refLayers, true);
                }
            }
        }

        /// <summary>
        /// Eventhandler called for each of the dynamically loaded maps's layers - this is useful when rendering complex maps in off-screen mode,
        /// where the progress bar otherwise wouldn't visualize what's happening.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void HandleLayerRendering(Object sender, GraphicsGeneratorLayerEventArgs eventArgs)
        {
            if (null != this.progressBar)
            {
                int _totalLayers = this.totalLayers;
                if (_totalLayers > 0)
                {
                    int _remainingLayers = this.remainingLayers;
                    if (_remainingLayers > 0)
                    {
                        int _renderStartPercentage = this.renderStartPercentage;
                        // Progress only moves when every counter is positive. A start of exactly
                        // 0% therefore shows no layer progress.
                        if (_renderStartPercentage > 0)
                        {
                            int _renderPercentageDiff = this.renderPercentageDiff;
                            if (_renderPercentageDiff > 0)
                            {
                                int finishedLayers = (_totalLayers - _remainingLayers);
                                // For example, 20 points over 10 layers with 4 done gives start
                                // plus 8.
                                int percentage = ((int)(((double)_renderPercentageDiff) / ((double)_totalLayers) * finishedLayers));

                                if (percentage < 0)
                                    percentage = 0;

                                percentage = _renderStartPercentage + percentage;
                                if (!String.IsNullOrEmpty(eventArgs.DisplayModelMapLayer.FeatureClassName))
                                {
                                    UpdateRenderStatus(String.Format(PltResources.Instance.GetString("msg_RenderingLayer"), eventArgs.DisplayModelMapLayer.FeatureClassName), percentage);
                                }
                                else
                                {
                                    UpdateRenderStatus(PltResources.Instance.GetString("msg_RenderingUnknownLayer"), percentage);
                                }
                                // Counts down so the next layer reports further progress. It stops
                                // once no layers remain.
                                this.remainingLayers--;
                            }
                        }
                    }
                }
            }
        }


        private void HandleAcMapMapAdded(Object sender, AcMapMappingEventArgs eventArgs)
        {
            AcMapMap newMap = eventArgs.Map;
            // Each new map goes into every registered bucket. Nested rendering passes each see the
            // maps added during their pass.
            foreach (ICollection<AcMapMap> mapBucket in this.newAcMapBucketLists)
            {
                mapBucket.Add(newMap);
            }
        }

        private void AddNewAcMapBucketList(ICollection<AcMapMap> newMapBucketList)
        {
            if (null == newMapBucketList)
                throw new ArgumentNullException("newMapBucketList");

            if (!newAcMapBucketLists.Contains(newMapBucketList))
                newAcMapBucketLists.Add(newMapBucketList);
        }

        private Boolean RemoveNewAcMapBucketList(ICollection<AcMapMap> existingMapBucketList)
        {
            if (null == existingMapBucketList)
                throw new ArgumentNullException("existingMapBucketList");

            return this.newAcMapBucketLists.Remove(existingMapBucketList);
        }

        private void UpdateRenderStatus(String newStatusMessage, int newPercentage)
        {
            if (null != this.progressBar)
            {
                if (!String.IsNullOrEmpty(newStatusMessage))
                {
                    this.progressBar.StatusMessage = newStatusMessage;
                }
                // Negative percentages, int.MinValue by convention, leave the bar value unchanged.
                if (newPercentage >= 0)
                {
                    this.progressBar.ProgressPercentage = newPercentage;
                }
            }
        }

        private void UpdateRenderStatus(String newStatusMessage)
        {
            UpdateRenderStatus(newStatusMessage, Int32.MinValue);
        }

        private void UpdateRenderStatus(int newPercentage)
        {
            UpdateRenderStatus(null, newPercentage);
        }

        private void UpdateRenderStatusStep(String newStatusMessage, int percentageStep)
        {
            PltProgressBar bar = this.progressBar;
            if (null != bar)
            {
                // A step of zero or less only updates the message. That happens, for example, when
                // the 15% share per map rounds down to 0.
                if (percentageStep <= 0)
                {
                    UpdateRenderStatus(newStatusMessage, Int32.MinValue);
                }
                else
                {
                    int currentProgress = bar.ProgressPercentage;
                    int newProgress = (currentProgress + percentageStep);
                    UpdateRenderStatus(newStatusMessage, newProgress);
                }
            }
        }

        private void UpdateRenderStatusStep(int percentageStep)
        {
            this.UpdateRenderStatusStep(null, percentageStep);
        }

        /// <summary>
        /// Throws the <c>TbVariableInitializing</c> event if any event handler is connected
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnTbVariableInitializing(TbVariablePlotEventArgs eventArgs)
        {
            if (null != TbVariableInitializing)
                TbVariableInitializing(this, eventArgs);
        }

        private void OnDisplayModelMapLoaded(DisplayModelMapLoadedEventArgs eventArgs)
        {
            if (null != DisplayModelMapLoaded)
                DisplayModelMapLoaded(this, eventArgs);
        }

        /// <summary>
        /// Disconnect and remove all event handlers from this instance.
        /// </summary>
        private void DetachEventHandlers()
        {
            this.TbVariableInitializing = null;
            this.DisplayModelMapLoaded = null;
        }

        private void Cleanup()
        {
            this.TbVariableInitializing = null;
            this.DisplayModelMapLoaded = null;
        }

        /// <summary>
        /// No unmanaged resources are held. Disposing only drops the event subscribers.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.TbVariableInitializing = null;
                this.DisplayModelMapLoaded = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
