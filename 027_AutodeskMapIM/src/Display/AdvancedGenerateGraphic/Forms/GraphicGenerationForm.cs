/*
 * Shows one tab per workspace document so the user can pick or define a viewport, then drives
 * graphic generation for it. The constructor resolves the map interface and workspace, picks an
 * advanced settings dialog by database type and builds the tabs. The generate button stores the
 * chosen polygon and SRID in fields and closes the dialog with OK. GenerateGraphics runs
 * generation synchronously or through a delegate, makes sure a display model exists, filters it by
 * the stored polygon or by the workspace extent, then draws and zooms. Closing the form saves
 * changed viewports and writes the last selected viewport and spatial settings back to the map
 * settings.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using Autodesk.Map.IM.CIP.Waypoints;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Controls;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Exceptions;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Services;
using Properties = Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties;
using Autodesk.Map.IM.Forms.Desktop;
using OSGeo.FDO.Filter;


#endregion

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms
{
    public class GraphicGenerationForm : ApplicationForm
    {
        private const bool drawAsynchronously = true;
        /// <summary>
        /// Workspace taken from the caller's application; every document tab is built from its
        /// Documents, and it stays null when the constructor returns before assigning it.
        /// </summary>
        private readonly Workspace topobaseWorkspace;
        private readonly MapInterface mapInterface;
        /// <summary>
        /// Either AdvancedSettingsForm or AdvancedSettingsGlobalForm; it is read through
        /// IAdvancedSettings both when filtering and on close, and stays null if the constructor
        /// returns before choosing one.
        /// </summary>
        private readonly Form advancedSettingsForm;
        /// <summary>
        /// Viewport accepted by the last successful generate click; it is cleared when that
        /// viewport fails to save on close, and otherwise its system viewport ID becomes the stored
        /// last selected viewport.
        /// </summary>
        private ViewportInformation viewportUsedForGraphicGeneration;
        /// <summary>
        /// True only when the constructor got past both early returns and every document tab was
        /// built; IsInitialized exposes it.
        /// </summary>
        private readonly bool intialized;
        /// <summary>
        /// Plug-in that opened the form; its Application supplies the workspace and connection, and
        /// it is handed to each document tab.
        /// </summary>
        private readonly MapPlugIn caller;
        private readonly MapSettings mapSettings;
        /// <summary>
        /// Polygon chosen on generate, or null when the user cleared the viewport; null makes the
        /// filter fall back to the workspace extent.
        /// </summary>
        private Polygon viewportPolygon;
        /// <summary>
        /// ID of the selected document's default coordinate system, or 0 when it has none or the
        /// viewport was cleared.
        /// </summary>
        private long srid;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblViewportUsed;
        private System.Windows.Forms.TabControl tabDocuments;
        private System.Windows.Forms.Button btnAdvancedSettings;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;

        public GraphicGenerationForm(MapPlugIn callerArg)
            : base((callerArg == null ? null : callerArg.Application))
        {
            // The base constructor receives null rather than throwing, so a null argument is
            // rejected here, after the base call has run.
            if (callerArg == null) { throw new ArgumentNullException("callerArg"); }
            InitializeComponent();
            Icon = ImageResources.Desktop.Icons.GetWindowIcon(ImageResources.Desktop.IconNames.Generate);
            caller = callerArg;
            // Loaded before the dialogs and tabs below, which all share this instance;
            // HandleFormClosed writes it back.
            mapSettings = new MapSettings(Application.Settings);
            // On a missing map interface or workspace the constructor shows an error and returns,
            // leaving intialized false and no tabs built, which IsInitialized reports.
            if ((this.mapInterface = Application.MapInterface) == null)
            {
                MessageBox.Show(Properties.Resources.restartApplication, Properties.Resources.titleError, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            if ((this.topobaseWorkspace = caller.Application.Workspace) == null)
            {
                MessageBox.Show(Properties.Resources.openWorkspaceFirst, Properties.Resources.titleError,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Text = string.Format(CultureInfo.InvariantCulture, Properties.Resources.generateGraphicsFor,
                                 topobaseWorkspace.Name);
            // The database type picks the settings dialog: an Oracle connection (compared
            // case-insensitively) gets AdvancedSettingsForm, and any other gets
            // AdvancedSettingsGlobalForm.
            if (string.Equals(caller.Application.Connection.Identifier.DatabaseType, "Oracle", StringComparison.OrdinalIgnoreCase))
            {
                advancedSettingsForm = new AdvancedSettingsForm(caller.Application, mapSettings);
            }
            else
            {
                advancedSettingsForm = new AdvancedSettingsGlobalForm(caller.Application, mapSettings);
            }
            // Index 0 is selected only when initialization succeeded and no tab with a usable
            // viewport was selected already; after a failure the tabs are cleared.
            if ((this.intialized = InitializeTabPages()) && tabDocuments.SelectedTab == null) {
                tabDocuments.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Creates a tab for the document and subscribes to its viewport-change event, so the label
        /// and generate button follow edits made inside the tab.
        /// </summary>
        private DocumentTabPage AddTabPage(Document document)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            DocumentTabPage tabPage = new DocumentTabPage(caller, document.Name, Application, document, mapSettings);
            this.tabDocuments.TabPages.Add(tabPage);
            tabPage.EmbeddedControl.OnInternalViewportChanged += new GeographicalSelectionControl.InternalViewportChangedHandler(this.EmbeddedControl_OnInternalViewportChanged);
            return tabPage;
        }

        void EmbeddedControl_OnInternalViewportChanged(GeographicalSelectionControl sender, ViewportInformation newViewport)
        {
            UpdateDocViewportLabel();
        }
        /// <summary>
        /// Initializes the tab pages
        /// </summary>
        /// <returns>True if initialization was successful</returns>
        private bool InitializeTabPages() {
            // The first tab whose control already has a non-empty selected viewport is remembered
            // for selection; later matches are ignored.
            bool initialized = false;
            DocumentTabPage tabPageToSelect = null;
            Cursor oldCursor = Cursor.Current;
            string errorMessage = null;
            try
            {
                // A wait cursor is shown while the document tabs are built; the finally restores
                // the previous cursor, or the default one if there was none.
                Cursor = Cursors.WaitCursor;
                DocumentTabPage newTabPage = null;
                foreach (Document document in topobaseWorkspace.Documents)
                {
                    newTabPage = AddTabPage(document);
                    if (tabPageToSelect == null && newTabPage.EmbeddedControl.IsViewportSelected && !newTabPage.EmbeddedControl.IsCurrentViewportEmpty)
                    {
                        tabPageToSelect = newTabPage;
                    }
                    newTabPage = null;
                }
            }
            catch (DocumentNotFoundException)
            {
                // A document that cannot be found ends the loop; the finally removes the tabs
                // already added and the method returns false.
                errorMessage = Properties.Resources.documentNotCorrectlyRegistered;
            }
            finally
            {
                Cursor = oldCursor ?? Cursors.Default;
                // initialized is set by this assignment and is true exactly when no error message
                // was recorded.
                if ((initialized = errorMessage == null)) {
                    if (tabPageToSelect != null && tabDocuments.TabPages.Count > 0 && tabDocuments.TabPages.Contains(tabPageToSelect)) {
                        this.tabDocuments.SelectedTab = tabPageToSelect;
                    }
                } else {
                    tabDocuments.TabPages.Clear();
                    MessageBox.Show(errorMessage, Properties.Resources.titleError, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
            return initialized;
        }
        /// <summary>
        /// Generates the graphics asynchronously
        /// </summary>
        /// <param name="srid">The SRID of the coordinates</param>
        /// <param name="viewportPolygon">The viewport polygon</param>
        internal void GenerateGraphics(long srid, Polygon viewportPolygon)
        {
            // With multithreading support the work runs through the delegate's BeginInvoke on a
            // thread-pool thread and this method returns at once; otherwise it runs on the calling
            // thread before returning.
            if (mapInterface.MultithreadingSupport)
            {
                AsyncCallback callback = new AsyncCallback(GraphicsGenerated);
                // This local shadows the caller field; GraphicsGenerated gets the same delegate
                // back from the AsyncResult.
                GeneratingGraphicsDelegate caller = StartGeneratingGraphics;
                IAsyncResult ar = caller.BeginInvoke(srid, viewportPolygon, callback, null);
            }
            else
            {
                StartGeneratingGraphics(srid, viewportPolygon);
            }
        }
        /// <summary>
        /// Completion callback for the asynchronous path: EndInvoke finishes the delegate call and
        /// rethrows, on this callback thread, any exception that escaped StartGeneratingGraphics.
        /// </summary>
        private void GraphicsGenerated(IAsyncResult ar)
        {
            AsyncResult result = (AsyncResult) ar;
            GeneratingGraphicsDelegate caller = (GeneratingGraphicsDelegate) result.AsyncDelegate;
            caller.EndInvoke(ar);
        }
        private delegate void GeneratingGraphicsDelegate(long srid, Polygon viewportPolygon);
        /// <summary>
        /// This method starts the graphic generation.
        /// </summary>
        /// <param name="srid">The SRID</param>
        /// <param name="viewportPolygon">The viewport polygon</param>
        private void StartGeneratingGraphics(long srid, Polygon viewportPolygon) {
            // Only the three catch blocks below set errorMessage; a Cancel in the default display
            // model dialog returns without any message, and other exceptions propagate.
            string errorMessage  = null;
            try
            {
                // Generation goes ahead only when every document connection has a selected
                // explorer group.
                if (CheckExplorerGroups())
                {
                    IGraphicsGenerator graphicsGenerator =
                        Application.Services.GetService<IGraphicsGenerator>();
                    if (Object.ReferenceEquals(null,graphicsGenerator))
                    {
                        throw new InvalidOperationException(
                            "IGraphicsGenerator service must be registered.");
                    }
                    // With no display model, or one without layers, the user picks between
                    // cancelling and two ways of building a default model from the workspace;
                    // OpenFileNewSrid passes true to the creator.
                    if (graphicsGenerator.DisplayModel == null ||
                        !graphicsGenerator.DisplayModel.ContainsAnyLayers)
                    {
                        DialogDefaultDisplayModel.Result options =
                            DialogDefaultDisplayModel.Show(topobaseWorkspace);
                        
                        if (options == DialogDefaultDisplayModel.Result.Cancel)
                        {
                            return;
                        }
                        if (options == DialogDefaultDisplayModel.Result.OpenFileNewSrid)
                        {
                            graphicsGenerator.DisplayModel = DefaultDisplayModelCreator.Create(
                                graphicsGenerator.Settings, topobaseWorkspace, true);
                        }
                        else
                        {
                            graphicsGenerator.DisplayModel =
                                DefaultDisplayModelCreator.Create(graphicsGenerator.Settings, topobaseWorkspace);
                        }
                    }
                    GenerateGraphicsWithDisplayModel(graphicsGenerator);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.noExplorerGroupConfigured,
                                    Properties.Resources.titleError,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (InvalidConversionException ee)
            {
                errorMessage = String.Format(CultureInfo.InvariantCulture,
                                             Properties.Resources.convertingBetweenDocsNotPossible,
                                             ee.SourceCsName, ee.TargetCsName);
            }
            catch (UnsupportedGeometryException eee)
            {
                errorMessage = String.Format(CultureInfo.InvariantCulture,
                                             Properties.Resources
                                                 .msgGeometryCsConversionNotSupported,
                                             eee.GeometryType);
            }
            catch (MapConnectionException)
            {
                errorMessage = Properties.Resources.renderingResourcesError;
            }
            finally
            {
                // The message box is shown from the finally, so one warning covers whichever
                // conversion or connection error was caught.
                if (errorMessage != null)
                {
                    MessageBox.Show(errorMessage, Properties.Resources.titleWarning,
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// This method starts the graphic generation.
        /// </summary>
        /// <param name="graphicsGenerator">A service that generates the graphic and adds it
        /// to a display model</param>
        private void GenerateGraphicsWithDisplayModel(
            IGraphicsGenerator graphicsGenerator)
        {
            // The filter reads the viewportPolygon field, so the polygon stored by
            // btnGenerate_Click decides the area filter.
            SetFilterOnDisplayModel(graphicsGenerator.DisplayModel);

            // Holds the previous ShowProgressBar value; the bar is forced on for the draw, and the
            // finally restores the saved value even when drawing fails.
            bool hideProgressBar = graphicsGenerator.ShowProgressBar;
            graphicsGenerator.ShowProgressBar = true;
            try
            {
                // The stopwatch times drawing plus activating each generated document; the elapsed
                // seconds go to the waypoint below.
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                ICollection<Autodesk.Map.IM.Display.GraphicsGeneration.IDocument> generatedDocuments = graphicsGenerator.Draw();
                // When a viewport polygon exists, each generated document is activated in turn and
                // a Zoomer is built from the center and height of the polygon's bounds.
                if (viewportPolygon != null)
                {
                    BoundingCube cube = viewportPolygon.Bounds;
                    foreach (IMapDocument document in generatedDocuments)
                    {
                        document.Activate();
                        Zoomer zoomer = new Zoomer( cube.CenterPoint.X, cube.CenterPoint.Y,cube.Height);
                    }
                }
                stopwatch.Stop();

                IDisplayModel dm = graphicsGenerator.DisplayModel;
                // Counts for the waypoint, for example two maps with 3 and 4 layers give
                // mapCounter 2 and layerCounter 7; the drawing option is recorded by its enum
                // name.
                int mapCounter = dm.Maps.Count;
                int layerCounter = dm.Maps.Sum(displayModelMap => displayModelMap.Layers.Count);
                GenerateGraphicWP.SetWaypoint("Advanced", Enum.GetName(typeof (DrawingOptionsTypes), graphicsGenerator.Settings.DrawingOptions), 
                                              layerCounter, mapCounter, stopwatch.Elapsed.TotalSeconds);
            }
            catch (IsBlockedException)
            {
                // When IsBlockedException is caught only the fixed busy message is shown, with no
                // exception text.
                MessageBox.Show(this, Properties.Resources.AutoCADIsBusy);
            }
            catch (DrawingInMapFailedException ex)
            {
                // Each remaining handler shows the full inner-exception chain from
                // BuildErrorMessage inside a resource message specific to the exception type.
                string errorMessage = BuildErrorMessage(ex);
                MessageBox.Show(this,
                                string.Format(Properties.Resources.DrawingOfDisplayModelFailed,
                                              errorMessage));
            }
            catch (GraphicsGenerationException graphExceptEx)
            {
                string errorMessage = BuildErrorMessage(graphExceptEx);
                MessageBox.Show(this,
                                string.Format(Properties.Resources.GraphicsGenerationFailed,
                                              errorMessage));
            }
            catch (SEHException seheEx)
            {
                // SEHException wraps a native structured exception; its chain is reported with the
                // generic failure text.
                string errorMessage = BuildErrorMessage(seheEx);
                MessageBox.Show(this,
                                string.Format(
                                    Properties.Resources.GraphicsGenerationFailedUnknown,
                                    errorMessage));
            }
            finally
            {
                graphicsGenerator.ShowProgressBar = hideProgressBar;
            }
        }
        /// <summary>
        /// Builds a single error message with the current exception and all inner exceptions
        /// </summary>
        /// <param name="e">The exception</param>
        /// <returns>The error message including inner exceptions</returns>
        private string BuildErrorMessage(System.Exception e)
        {
            // Walks the InnerException chain from the outermost exception and joins the messages
            // with ": ", so outer 'Draw failed' with inner 'Timeout' gives 'Draw failed: Timeout'.
            string result = string.Empty;
            for (System.Exception exception = e; exception != null; exception = exception.InnerException)
            {
                // The separator goes only between messages, so a single exception yields just its
                // own message.
                if (result.Length > 0)
                {
                    result += ": ";
                }
                result += exception.Message;
            }
            return result;
        }
        private void SetFilterOnDisplayModel(IDisplayModel displayModel)
        {
            if (displayModel != null)
            {
                // This setter covers the whole model with OnlyOnTopobaseLayers false; it is used
                // for the global mask, for the case without a settings form and for the workspace
                // extent.
                IFilterSetter setter = FilterSetterFactory.Create(displayModel);
                setter.OnlyOnTopobaseLayers = false;
                if (viewportPolygon != null)
                {
                    if (advancedSettingsForm != null)
                    {
                        IAdvancedSettings settings = advancedSettingsForm as IAdvancedSettings;
                        if (!ReferenceEquals(null, settings))
                        {
                            SpatialOperations spatialOperations = settings.SpatialOperation;
                            // With the global mask the viewport and the chosen spatial operation
                            // apply once to the whole model. Otherwise each layer linked to a
                            // feature class of any tab's connection gets its own setter, with
                            // OnlyOnTopobaseLayers true and the same polygon and operation.
                            if (settings.UseGlobalSpatialMask)
                            {
                                setter.CombineViewportWithAttribute(viewportPolygon,
                                                                    spatialOperations);
                            }
                            else
                            {
                                foreach (DocumentTabPage control in tabDocuments.TabPages)
                                {
                                    foreach (
                                        FeatureClass
                                            featureClass in
                                            control.Document.TBConnection.FeatureClasses)
                                    {
                                        foreach (
                                            IDisplayModelMap map in displayModel.Maps)
                                        {
                                            foreach (
                                                IDisplayModelMapLayer layer in
                                                    map.GetLayers(featureClass))
                                            {
                                                IFilterSetter layerSetter =
                                                    FilterSetterFactory.Create(layer);
                                                layerSetter.
                                                    OnlyOnTopobaseLayers = true;
                                                layerSetter.CombineViewportWithAttribute(
                                                    viewportPolygon, spatialOperations);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a settings form the viewport is combined with no spatial
                        // operation argument.
                        setter.CombineViewportWithAttribute(viewportPolygon);
                    }
                }
                else
                {
                    // With no viewport the computed workspace extent becomes the filter; a null
                    // extent sets no area filter here.
                    Polygon boundingPolygon = CalculateWorkspaceBoundingBox();
                    if (boundingPolygon != null)
                    {
                        setter.CombineViewportWithAttribute(boundingPolygon);
                    }
                }                
            }
        }
        /// <summary>
        /// Calculates the bounding box of all workspace documents
        /// </summary>
        private Polygon CalculateWorkspaceBoundingBox()
        {
            // Both start values are 0, and the check at the end treats all four bounds still at 0
            // as no extent found.
            const double dDefaultMinValue = 0;
            const double dDefaultMaxValue = 0;
            double minX = dDefaultMinValue;
            double maxY = dDefaultMinValue;
            double maxX = dDefaultMaxValue;
            double minY = dDefaultMaxValue;
            foreach (DocumentTabPage page in tabDocuments.TabPages)
            {
                foreach (FeatureClass featureClass in page.Document.TBConnection.FeatureClasses)
                {
                    // Feature classes with an infinite or NaN bound are skipped so they cannot
                    // widen the box.
                    if (double.IsInfinity(featureClass.MinX) || double.IsInfinity(featureClass.MaxX) ||
                        double.IsInfinity(featureClass.MinY) || double.IsInfinity(featureClass.MaxY) ||
                        Double.IsNaN(featureClass.MinX) || Double.IsNaN(featureClass.MaxX) ||
                        Double.IsNaN(featureClass.MinY) || Double.IsNaN(featureClass.MaxY))
                    {
                        continue;
                    }

                    // Each bound widens on its own: classes spanning X -5..10, Y -2..4 and X
                    // 0..20, Y 1..8 give minX -5, maxX 20, minY -2, maxY 8.
                    if (featureClass.MinX < minX)
                    {
                        minX = featureClass.MinX;
                    }
                    if (featureClass.MaxX > maxX)
                    {
                        maxX = featureClass.MaxX;
                    }
                    if (featureClass.MinY < minY)
                    {
                        minY = featureClass.MinY;
                    }
                    if (featureClass.MaxY > maxY)
                    {
                        maxY = featureClass.MaxY;
                    }
                }
            }
            // All four values still at 0 means nothing widened the box, for example with no tabs
            // or with every class skipped, and null is returned.
            if (minX == dDefaultMaxValue && minY == dDefaultMaxValue && maxX == dDefaultMaxValue && maxY == dDefaultMaxValue)
            {
                return null;
            }
            // Five points in the order lower-left, lower-right, upper-right, upper-left, then
            // lower-left again, so the ring is closed.
            Polygon result = new Polygon();
            result.Add(new LinePoint(minX, minY));
            result.Add(new LinePoint(maxX, minY));
            result.Add(new LinePoint(maxX, maxY));
            result.Add(new LinePoint(minX, maxY));
            result.Add(new LinePoint(minX, minY));
            return result;

        }
        /// <summary>
        /// Checks if all corresponding connections have an selected Explorer Group configured
        /// in the Tree Explorer
        /// </summary>
        /// <returns>True if there is at least on explorer group in every connection</returns>
        private bool CheckExplorerGroups()
        {
            // Starts true, so a form with no tabs passes; the assignment inside the condition
            // records each page's result, and the loop stops at the first connection whose
            // selected explorer group lookup returns null.
            bool result = true;
            foreach (DocumentTabPage page in tabDocuments.TabPages)
            {
                if (
                    !(result = !ReferenceEquals(null, page.Document.TBConnection.TreeExplorer.GroupViewList.GetSelectedExplorerGroup(true)))) {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Event handler for the advanced settings button. Shows the advanced settings dialog.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void btnAdvancedSettings_Click(object sender, EventArgs e)
        {
            // Modal over this form; the same instance is read back when filtering and on close.
            advancedSettingsForm.ShowDialog(this);
        }
        /// <summary>
        /// Event handler for the generate button. Checks, if a valid viewport is defined
        /// and then accepts the dialog for the graphic generation.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void btnGenerate_Click(object sender, EventArgs e)
        {
            // Cleared first, so a click that fails validation leaves no viewport from an earlier
            // click to be stored on close.
            viewportUsedForGraphicGeneration = null;
            DocumentTabPage selectedTab = tabDocuments.SelectedTab as DocumentTabPage; 
            if (selectedTab != null)
            {
                GeographicalSelectionControl currentControl = selectedTab.EmbeddedControl;
                // An empty viewport on default coordinates means no viewport. The connection's
                // selection is cleared and stored, srid and the polygon are reset, and the dialog
                // is accepted, so the filter later uses the workspace extent.
                if (currentControl.IsCurrentViewportEmpty && currentControl.IsDefaultCoordinates) {
                    //We want to remove the currently selected viewport
                    Document document = selectedTab.Document;
                    TBConnection tbConnection = document.TBConnection;
                    Autodesk.Map.IM.Data.Doc.Viewport viewport = null;
                    tbConnection.Viewports.SelectedViewport = viewport;
                    document.Update();
                    srid = 0;
                    this.viewportPolygon = null;
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                // Invalid form values still go ahead when the user answers Yes; No is the default
                // button.
                if (currentControl.IsFormValuesValid || MessageBox.Show(Properties.Resources.viewportCoordinatesInvalid, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    ViewportInformation currentViewport = currentControl.ActiveViewport;
                    if (currentViewport != null)
                    {
                        // Marks whether the polygon passed TestIntegrity, so the catch can tell a
                        // bad geometry, shown as a warning, from a failure while storing the
                        // selection, which is rethrown.
                        bool allValuesValid = false;
                        try
                        {
                            double[] currentValues = currentViewport.FormValues;
                            Polygon polygon;
                            // Polygon source in order: a polygon already on the viewport, then one
                            // built from the first four form values when the viewport was edited,
                            // else the bounding polygon of the stored viewport geometry.
                            if (currentViewport.Polygon != null)
                            {
                                polygon = currentViewport.Polygon;
                            }
                            else if (currentViewport.IsChanged)
                            {
                                polygon = ViewportInformation.BuildPolygonFromOrdinates(
                                    currentValues[0], currentValues[1],
                                    currentValues[2], currentValues[3], true);
                            }
                            else
                            {
                                polygon = ViewportInformation.BuildBoundingPolygonFromGeometry(
                                    currentViewport.SystemViewport.Geometry);
                            }
                            polygon.TestIntegrity();
                            allValuesValid = true;
                            Document document = selectedTab.Document;
                            TBConnection tbConnection = document.TBConnection;
                            // The selection is stored on the connection and the document is
                            // updated only after the geometry passed its check.
                            tbConnection.Viewports.SelectedViewport =
                                currentViewport.SystemViewport;
                            document.Update();
                            ICsDescription csDesc = tbConnection.DefaultCoordinateSystem;
                            // srid is 0 when the connection has no default coordinate system.
                            srid = (csDesc == null) ? 0 : csDesc.Id;
                            this.viewportPolygon = polygon;
                            viewportUsedForGraphicGeneration = currentViewport;
                            // Setting DialogResult on a modal form closes it with OK, which raises
                            // FormClosed and so runs HandleFormClosed.
                            this.DialogResult = DialogResult.OK;
                        }
                        catch (IndustryModelException)
                        {
                            if (!allValuesValid)
                            {
                                MessageBox.Show(
                                    Properties.Resources.invalidViewportGeometry,
                                    Properties.Resources.titleWarning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.selectCreateViewportFirst,
                                        Properties.Resources.titleWarning,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            else
            {
                // Without a selected document tab, the first tab is selected and the dialog is not
                // accepted.
                this.tabDocuments.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Persists each changed viewport of each tab, passing the tab's viewport names collection
        /// to Save; unchanged viewports are skipped.
        /// </summary>
        private void SaveAllViewports()
        {
            foreach (DocumentTabPage tabPage in tabDocuments.TabPages)
            {
                List<ViewportInformation> viewports = tabPage.EmbeddedControl.Viewports;
                foreach (ViewportInformation viewport in viewports)
                {
                    ViewportInformation current = null;
                    if ((current = viewport).IsChanged)
                    {
                        bool removeUsedViewport = false;
                        try
                        {
                            current.Save(Application, tabPage.Document,
                                                   tabPage.EmbeddedControl.
                                                       BuildStringCollectionFromViewportNames(
                                                           null, true));
                        }
                        catch (ViewportNotFoundException)
                        {
                            // A viewport missing from the store triggers a warning that uses its
                            // name, or a starred placeholder when it has none.
                            removeUsedViewport = true;
                            string viewportName = (current != null && current.ViewportName != null &&
                                               current.ViewportName.Length > 0)
                                                  ? current.ViewportName
                                                  : ("***" + Properties.Resources.unnamed + "***");
                            MessageBox.Show(
                                string.Format(Properties.Resources.viewportToSaveNotFound,
                                              viewportName),
                                Properties.Resources.titleWarning, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        finally {
                            // If the failed viewport is the one used for generation it is
                            // forgotten, so ValidateLastSelectedViewport later returns Guid.Empty
                            // instead of its ID.
                            if (removeUsedViewport && current != null && current == viewportUsedForGraphicGeneration) {
                                viewportUsedForGraphicGeneration = null;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Event handler for the help button. Shows the help topic of this dialog.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            Application.ShowHelp(Properties.Resources.Help_GraphicGenerationForm);
        }

        /// <summary>
        /// Updates the text box at the upper right corner that states which viewport will be
        /// used for generating the graphics.
        /// </summary>
        private void UpdateDocViewportLabel()
        {
            // The cast relies on every tab being a DocumentTabPage, which AddTabPage creates.
            DocumentTabPage currentPage = (DocumentTabPage) tabDocuments.SelectedTab;
            GeographicalSelectionControl currentControl = null;
            // currentControl is assigned inside this expression only when a page exists; the
            // generate button is enabled only when a viewport is selected.
            bool isViewportSelected = (currentPage != null) && (currentControl = currentPage.EmbeddedControl).IsViewportSelected;
            btnGenerate.Enabled = isViewportSelected;
            // An empty current viewport shows a starred placeholder, otherwise the quoted viewport
            // name, followed by the tab text.
            string labelText = isViewportSelected
                                   ? string.Format(
                                       CultureInfo.InvariantCulture,
                                       Properties.Resources.viewportUsedForGraphicGeneration,
                                       (currentControl.IsCurrentViewportEmpty
                                            ? "***" + Properties.Resources.notYetNamed + "***"
                                            : "'" + currentControl.ActiveViewport.ViewportName + "'"), currentPage.Text) : Properties.Resources.noTabViewportSelected;
            lblViewportUsed.Visible = true;
            lblViewportUsed.Text = labelText;
        }
        /// <summary>
        /// Event handler for Tab changed
        /// </summary>
        /// <param name="sender">Tbe document tab</param>
        /// <param name="e">Not used</param>
        private void TabDocumentsIndexChanged(object sender, EventArgs e)
        {
            UpdateDocViewportLabel();
        }
        /// <summary>
        /// Validates the guid of the last selected viewport and returns it.
        /// </summary>
        private Guid ValidateLastSelectedViewport()
        {
            // Guid.Empty is returned when no viewport was used, when it is
            // ViewportInformation.Empty, or when it has no system viewport; otherwise the system
            // viewport's ID is returned.
            var lastSelectedViewportGuid = viewportUsedForGraphicGeneration != null 
                ? (viewportUsedForGraphicGeneration != ViewportInformation.Empty 
                    ? viewportUsedForGraphicGeneration.SystemViewport : null) : null;
            return lastSelectedViewportGuid == null ? Guid.Empty : lastSelectedViewportGuid.ID;
        }

        /// <summary>
        /// Handles the FormClosed event of the GraphicGenerationForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosedEventArgs"/> instance containing the event data.</param>
        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            // Saving runs first because a failed save can clear viewportUsedForGraphicGeneration,
            // which changes the GUID read next.
            SaveAllViewports();
            Guid lastSelectedViewportGuid = ValidateLastSelectedViewport();
            mapSettings.LastSelectedViewport = lastSelectedViewportGuid;
            if (advancedSettingsForm != null)
            {
                IAdvancedSettings settings = advancedSettingsForm as IAdvancedSettings;
                if (!ReferenceEquals(null, settings))
                {
                    mapSettings.UseGlobalSpatialMask = settings.UseGlobalSpatialMask;
                    // The spatial operation is stored as its ToString text.
                    mapSettings.SpatialOperations = settings.SpatialOperation.ToString();
                }
            }
            // Everything is written in one call; this runs whether the dialog ended with OK or
            // Cancel.
            mapSettings.Write(Application.Settings, true);
        }
        /// <summary>
        /// Null when the user cleared the viewport or no generate click was accepted.
        /// </summary>
        public Polygon ViewportPolygon
        {
            get { return this.viewportPolygon; }
        }
        internal long SRID
        {
            get { return srid; }
        }
        /// <summary>
        /// False when the constructor stopped early or a document could not be found while building
        /// the tabs.
        /// </summary>
        internal bool IsInitialized
        {
            get { return intialized; }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a four-row table holding the caption label, the viewport label, the document tabs
        /// and the button panel. Enter triggers Generate and Escape triggers Cancel, whose
        /// DialogResult Cancel closes the dialog. It also wires the tab change, the button clicks
        /// and FormClosed.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicGenerationForm));
            this.label1 = new System.Windows.Forms.Label();
            this.lblViewportUsed = new System.Windows.Forms.Label();
            this.tabDocuments = new System.Windows.Forms.TabControl();
            this.btnAdvancedSettings = new System.Windows.Forms.Button();
            this.btnGenerate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblViewportUsed
            // 
            resources.ApplyResources(this.lblViewportUsed, "lblViewportUsed");
            this.lblViewportUsed.Name = "lblViewportUsed";
            // 
            // tabDocuments
            // 
            resources.ApplyResources(this.tabDocuments, "tabDocuments");
            this.tabDocuments.MinimumSize = new System.Drawing.Size(518, 468);
            this.tabDocuments.Name = "tabDocuments";
            this.tabDocuments.SelectedIndex = 0;
            this.tabDocuments.SelectedIndexChanged += new System.EventHandler(this.TabDocumentsIndexChanged);
            // 
            // btnAdvancedSettings
            // 
            resources.ApplyResources(this.btnAdvancedSettings, "btnAdvancedSettings");
            this.btnAdvancedSettings.Name = "btnAdvancedSettings";
            this.btnAdvancedSettings.UseVisualStyleBackColor = true;
            this.btnAdvancedSettings.Click += new System.EventHandler(this.btnAdvancedSettings_Click);
            // 
            // btnGenerate
            // 
            resources.ApplyResources(this.btnGenerate, "btnGenerate");
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblViewportUsed, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tabDocuments, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAdvancedSettings);
            this.panel1.Controls.Add(this.btnHelp);
            this.panel1.Controls.Add(this.btnGenerate);
            this.panel1.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // GraphicGenerationForm
            // 
            this.AcceptButton = this.btnGenerate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.KeyPreview = true;
            this.Name = "GraphicGenerationForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.HandleFormClosed);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
