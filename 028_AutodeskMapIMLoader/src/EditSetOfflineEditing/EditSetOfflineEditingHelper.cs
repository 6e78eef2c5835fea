/*
 * Switches a drawing between direct update against the enterprise database and edit set or offline
 * editing against an embedded SQLite copy, and back again. Feature data is copied from the
 * enterprise connection into the SQLite file through the platform SyncService. The copy uses
 * mapping classes built from the graphics generator's display model and is filtered by the current
 * view box when one is available. Label definitions and template relations in the target are
 * aligned around that copy. Job, workspace, document and display model identifiers are stored in
 * the embedded document's settings under one group, so they can be read back when direct update
 * mode is restored. Graphics are then redrawn for the new mode, and drawing-close and
 * layer-refresh events are wired to handlers on TopobaseLoader, with a static flag tracking the
 * close subscription.
 */
namespace Autodesk.Map.IM.Loader.EditSetOfflineEditing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.Gis.Map;
    using Autodesk.Gis.Map.Platform;
    using Autodesk.Gis.Map.Platform.DataExchange;
    using Autodesk.Gis.Map.Platform.SyncService;
    using Autodesk.Gis.Map.UI;
    using Autodesk.IDM.AutoCADEmbedded;
    using Autodesk.Internal.Windows;
    using Autodesk.Map.IM.Config;
    using Autodesk.Map.IM.CoordinateSystem.API;
    using Autodesk.Map.IM.CoordinateSystem.Factory;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Data.DAL;
    using Autodesk.Map.IM.Data.Doc;
    using Autodesk.Map.IM.Data.Doc.Templates;
    using Autodesk.Map.IM.Data.Jobs3;
    using Autodesk.Map.IM.Data.MetaData;
    using Autodesk.Map.IM.Data.Provider;
    using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
    using Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper;
    using Autodesk.Map.IM.Data.Sys;
    using Autodesk.Map.IM.Data.UnitSupport;
    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.GraphicsGeneration;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.ExceptionDialog;
    using Autodesk.Map.IM.Forms;
    using Autodesk.Map.IM.Forms.Desktop;
    using Autodesk.Map.IM.FeatureRules;
    using Autodesk.Map.IM.FeatureServiceListener;
    using Autodesk.Map.IM.Graphic;
    using Autodesk.Map.IM.GwsInterface;
    using Autodesk.Map.IM.Loader.Properties;
    using Autodesk.Map.IM.Sys;
    using Autodesk.Map.IM.Tools.DrawingSelector;
    using Autodesk.Map.IM.Update;
    using Autodesk.Map.IM.Utilities;
    using Autodesk.Map.Platform;
    using JetBrains.Annotations;
    using ManagedInternal;
    using OSGeo.FDO.Connections;
    using OSGeo.MapGuide;
    using ProgressEventHandler = Gis.Map.Platform.SyncService.ProgressEventHandler;
    using AutoCad = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using AutoCadDocument = Autodesk.AutoCAD.ApplicationServices.DocumentCollection;
    using AutoCADDocument = Autodesk.AutoCAD.ApplicationServices.Document;
    using Application = Autodesk.Map.IM.Forms.Application;
    using Exception = System.Exception;
    using ISchemaTable = Autodesk.Map.IM.Data.DAL.Schema.ITable;
    using ISchemaInfo = Autodesk.Map.IM.Data.DAL.Schema.ISchemaInfo;
    using log4net;
    using CoordinateSystemFactory = Autodesk.Map.IM.CoordinateSystem.Factory.CoordinateSystemFactory;

    /// <summary>
    /// Holds only static members, so callers never create an instance; the only shared state is the
    /// logger and the flag that tracks the drawing close subscription.
    /// </summary>
    internal class EditSetOfflineEditingHelper
    {
        /// <summary>
        /// Feature count above which a full extract asks the user before copying. A count of 40000
        /// passes without a prompt, while 40001 opens the warning dialog in
        /// CancelEditSetOrOfflineEditingWhenFeatureLimitExceeds.
        /// </summary>
        private const long EditSetModeOfflineEditingExtractFeaturesLimit = 40000;
        /// <summary>
        /// Id of the hideable limit dialog. It is also the key looked up and removed in
        /// TaskDialog.HideableDialogSettingsDictionary, so changing it changes which stored choice
        /// is found.
        /// </summary>
        private const String EditSetModeOfflineEditingExtractFeaturesLimitTaskDialogId = "EditSetModeOfflineEditingExtractFeaturesLimitHideableTaskDialog";
        /// <summary>
        /// Feature class added to the extract mapping even when no display model layer yields it,
        /// provided both connections have it and the source holds rows.
        /// </summary>
        private const String TB_FEATURE_GROUP = "TB_FEATURE_GROUP";

        /// <summary>
        /// Settings group and keys shared by SaveEnterpriseApplicationDataForBackgroundMode,
        /// RetrieveEnterpriseApplicationDataForBackgroundMode and the
        /// Set/GetEmbeddedApplicationState pair. A save and a later read must use identical
        /// strings, or the read gets no stored value.
        /// </summary>
        private const string ApplicationSwitchingModesSettingsGroupName = "EditSetModeAndOfflineEditing";
        private const string ApplicationSwitchingModesSettingsGroupJobId = "EditSetModeAndOfflineEditingJobID";
        private const string ApplicationSwitchingModesSettingsGroupWorkspaceId = "EditSetModeAndOfflineEditingWorkspaceID";
        private const string ApplicationSwitchingModesSettingsGroupWorkspaceName = "EditSetModeAndOfflineEditingWorkspaceName";
        private const string ApplicationSwitchingModesSettingsGroupDocumentName = "EditSetModeAndOfflineEditingDocumentName";
        private const string ApplicationSwitchingModesSettingsGroupDisplayModelResourceId = "EditSetModeAndOfflineEditingDisplayModelResourceID";

        /// <summary>
        /// Table and column rewritten by the CASE update in HandleTargetTemplateRelations and named
        /// in its log messages. The names go into the SQL text directly, while the ids are bound as
        /// parameters.
        /// </summary>
        private const string TemplateRelationTableName = "TB_TEMPLATE_RELATION";
        private const string TemplateRelationColumnNameRelationId = "ID_RELATIONS";

        /// <summary>
        /// Logger shared by every method here for extract, graphics and update failures.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(EditSetOfflineEditingHelper));
        /// <summary>
        /// True while DrawingWillCloseHandler is not subscribed to DocumentLockModeChanged. It
        /// starts true because nothing is subscribed until RegisterToGetNotifiedWhenDrawingCloses
        /// runs, and being static it covers the single document manager used by all calls.
        /// </summary>
        private static bool _deregistered = true;

        #region Methods

        /// <summary>
        /// Imports a display model into the graphics generator even the graphics generators display model is <c>null</c> and thats why the existing one cannot be used.
        /// </summary>
        /// <param name="application">Defines the current state of the TopobaseLoader.</param>
        /// <returns>The imported display model or <c>null</c>.</returns>
        [CanBeNull]
        internal static IDisplayModel ImportDisplayModel([CanBeNull] Application application)
        {
            // A null application yields null without touching any generator.
            if (null == application)
                return null;

            // A missing generator is treated as a setup error and throws instead of returning
            // null.
            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (null == graphicsGenerator)
                throw new InvalidOperationException("The Application IGraphicsGenerator must be registered.");

            // The current model is kept so it can be handed to the import and put back if the
            // import yields nothing or throws.
            IDisplayModel oldDisplayModel = graphicsGenerator.DisplayModel;
            IDisplayModel importedDisplayModel = null;
            try
            {
                // The model is detached from the generator while the import runs and reattached in
                // the finally block. The old model reaches the import only through the argument.
                graphicsGenerator.DisplayModel = null;

                importedDisplayModel = graphicsGenerator.ImportAndSynchronize(oldDisplayModel, true);

                // The caller receives the result of Clone(), while the generator keeps the
                // imported instance itself.
                return null != importedDisplayModel ? (IDisplayModel)importedDisplayModel.Clone() : null;
            }
            finally
            {
                // Runs on success and on exceptions. The generator ends up holding the imported
                // model, or the old one when the import returned null or threw.
                graphicsGenerator.DisplayModel = importedDisplayModel ?? oldDisplayModel;
            }
        }

        /// <summary>
        /// Generates graphics in embedded mode for edit set mode only with all available topobase layers.
        /// Also checks for provider specific functions.
        /// </summary>
        /// <param name="displayModel">The display model with all available topobase layers.</param>
        /// <param name="activeDocument">The currently active document.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        internal static void GenerateGraphicsForEditSetMode(
            [CanBeNull] IDisplayModel displayModel,
            [CanBeNull] AutoCADDocument activeDocument,
            [NotNull] ProgressIndicator progressIndicator)
        {
            // Only progressIndicator is required; a null document or a null display model is
            // handled below.
            if (null == progressIndicator)
                throw new ArgumentNullException("progressIndicator");

            // Without a drawing there is nothing to draw into, so the method returns quietly.
            if (null == activeDocument)
                return;

            // Graphics are generated only for a drawing managed by an EmbeddedApplication. An
            // enterprise or unmanaged drawing is left untouched.
            Application application = TopobaseLoader.DocumentManager.GetApplication(activeDocument);

            if (null == application || !(application is EmbeddedApplication))
                return;

            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (null == graphicsGenerator)
                throw new InvalidOperationException("Embedded Application IGraphicsGenerator must be registered.");

            // Saved so the finally block can restore the generator's own progress bar after it has
            // been switched off for the draw.
            bool savedGraphicsGeneratorShowProgressBar = graphicsGenerator.ShowProgressBar;
            try
            {
                #region layer handling

                // A cancel before any work returns without drawing; the finally block still
                // restores the progress bar setting.
                if (progressIndicator.IsCanceled())
                    return;

                progressIndicator.Message = Resources.ProgressIndicatorSwitchingMessageGenerateGraphics;

                // With a null display model, the generator draws whatever model it already holds.
                if (null != displayModel)
                {
                    #region show task dialog about provider specific functions existence

                    // The user is asked about provider specific functions only when the model
                    // reports them; otherwise the model is used as given.
                    if (displayModel.ContainsProviderSpecificFunctions)
                    {
                        if (progressIndicator.IsCanceled())
                            return;

                        // The progress indicator is ended before the modal task dialog opens and
                        // started again after it closes, with the same title and message as
                        // before.
                        progressIndicator.End();
                        var taskDialog = new Autodesk.Windows.TaskDialog
                            {
                                AllowDialogCancellation = false,
                                WindowTitle = ProductInfo.ClientProductName,
                                MainInstruction = Resources.ProviderSpecificFunctionsMainInstruction,
                                ContentText = Resources.ProviderSpecificFunctionsContentText,
                                ExpandedText = Resources.ProviderSpecificFunctionsExpandedText,
                                CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Yes | Autodesk.Windows.TaskDialogCommonButtons.No,
                                MainIcon = Autodesk.Windows.TaskDialogIcon.Warning
                            };

                        // Yes strips the functions from the model. No keeps them, and drawing
                        // proceeds with the model unchanged.
                        if (taskDialog.Show(AutoCad.MainWindow.Handle) == (int)DialogResult.Yes)
                            displayModel.StripProviderSpecificFunctions();

                        progressIndicator.Start(
                            Resources.ProgressIndicatorSwitchingEditSetModeTitle,
                            Resources.ProgressIndicatorSwitchingMessageGenerateGraphics,
                            0);
                    }

                    #endregion show task dialog about provider specific functions existence

                    // The model is flagged internal and installed on the generator before drawing
                    // starts.
                    displayModel.IsInternal = true;
                    graphicsGenerator.DisplayModel = displayModel;
                }

                #region draw layers to drawing

                // The generator's own bar is switched off so that only progressIndicator reports
                // progress; the handler below names each layer as it is generated.
                graphicsGenerator.ShowProgressBar = false;
                // For each generated layer, its feature class name goes into the indicator
                // message. A cancelled indicator is started again first, so a cancel at this stage
                // does not stop the drawing.
                graphicsGenerator.LayerGenerating += (sender, e) =>
                    {
                        if (progressIndicator.IsCanceled())
                            progressIndicator.Start(
                                Resources.ProgressIndicatorSwitchingEditSetModeTitle,
                                string.Format(Resources.ProgressIndicatorSwitchingMessageGenerateGraphicsLayer, e.DisplayModelMapLayer.FeatureClassName),
                                0);

                        progressIndicator.Message = string.Format(Resources.ProgressIndicatorSwitchingMessageGenerateGraphicsLayer, e.DisplayModelMapLayer.FeatureClassName);
                    };

                // Draw runs inside the disposable scope returned by
                // TemporarilyDrawToRemoveExistingLayers, so that scope ends when the using block
                // exits, even if Draw throws.
                using (graphicsGenerator.TemporarilyDrawToRemoveExistingLayers())
                    graphicsGenerator.Draw();

                #endregion draw layers to drawing

                #endregion layer handling
            }
            catch (GraphicsGenerationException exception)
            {
                // Graphics failures are shown to the user and logged, not rethrown. Other
                // exception types propagate to the caller after the finally block has run.
                ShowTaskDialog(Resources.FailedToGenerateGraphics, exception.Message);
                log.Error("Graphic generation failed while switching to Edit Set- or Offline Mode!", exception);
            }
            finally
            {
                // Restores the progress bar setting saved before the try, on every exit path.
                graphicsGenerator.ShowProgressBar = savedGraphicsGeneratorShowProgressBar;
            }

            return;
        }

        /// <summary>
        /// Generates graphics in enterprise mode for direct update mode only with all assigned workspace layers.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        internal static void GenerateGraphicsForDirectUpdateMode([CanBeNull] Application activeEnterpriseApplication, [NotNull] ProgressIndicator progressIndicator)
        {
            if (null == progressIndicator)
                throw new ArgumentNullException("progressIndicator");

            // Only an EnterpriseApplication is redrawn; anything else returns before the generator
            // is looked up.
            if (null == activeEnterpriseApplication || !(activeEnterpriseApplication is EnterpriseApplication))
                return;

            IGraphicsGenerator graphicsGenerator = activeEnterpriseApplication.Services.GetService<IGraphicsGenerator>();

            if (null == graphicsGenerator)
                throw new InvalidOperationException("Enterprise Application IGraphicsGenerator must be registered.");

            // The progress bar is switched off before the try, so the restore in finally covers
            // every later path, including the early returns inside the try.
            bool savedGraphicsGeneratorShowProgressBar = graphicsGenerator.ShowProgressBar;
            graphicsGenerator.ShowProgressBar = false;
            try
            {
                // Each layer's feature class name is shown in the caller's indicator while it is
                // generated.
                graphicsGenerator.LayerGenerating += (sender, e) =>
                    progressIndicator.Message = string.Format(Resources.ProgressIndicatorSwitchingMessageGenerateGraphicsLayer, e.DisplayModelMapLayer.FeatureClassName);

                // The active drawing is the target of DrawMapToDwg; with no drawing open, there is
                // nothing to draw.
                AutoCADDocument activeDocument = AutoCad.DocumentManager.MdiActiveDocument;
                if (null == activeDocument)
                    return;

                IDisplayModel displayModel = graphicsGenerator.DisplayModel;

                // When the generator has no model, the resource id stored in the embedded
                // document's settings by SaveEnterpriseApplicationDataForBackgroundMode is read
                // back and applied. An empty id makes SetDisplayModelOnEnterpriseApplication
                // create a default model from the workspace. The other values read here are not
                // used by this method.
                if (null == displayModel)
                {
                    long jobId;
                    Guid workspaceId;
                    String workspaceName;
                    String documentName;
                    String displayModelResourceId;
                    RetrieveEnterpriseApplicationDataForBackgroundMode(
                        (EnterpriseApplication)activeEnterpriseApplication,
                        activeDocument,
                        out jobId,
                        out workspaceId,
                        out workspaceName,
                        out documentName,
                        out displayModelResourceId);

                    SetDisplayModelOnEnterpriseApplication((EnterpriseApplication)activeEnterpriseApplication, displayModelResourceId);
                    // Read again because SetDisplayModelOnEnterpriseApplication assigns the model
                    // to the generator instead of returning it. If it is still null, no model
                    // could be set, for example because the stored id is not in the repository.
                    displayModel = graphicsGenerator.DisplayModel;

                    if (null == displayModel)
                        return;
                }

                // Each map of the display model is drawn into the active drawing, in place of the layers that the edit
                // set drew from the offline feature sources.
                using (graphicsGenerator.TemporarilyDrawToRemoveExistingLayers())
                    foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
                        graphicsGenerator.DrawMapToDwg(displayModelMap, activeDocument);
            }
            catch (GraphicsGenerationException exception)
            {
                // As in the edit set path, only GraphicsGenerationException is caught here; its
                // message is shown and the exception is logged.
                ShowTaskDialog(Resources.FailedToGenerateGraphics, exception.Message);
                log.Error("Graphic generation failed while switching to Direct Update Mode!", exception);
            }
            finally
            {
                graphicsGenerator.ShowProgressBar = savedGraphicsGeneratorShowProgressBar;
            }

            return;
        }

        /// <summary>
        /// Checks if the <see cref="EnterpriseApplication">active enterprise application</see> is connected to the server.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <returns><c>True</c> if the enterprise document contains a map which is connected, otherwise <c>false</c>.</returns>
        internal static bool IsConnected([CanBeNull] Application activeEnterpriseApplication)
        {
            // Any missing link in the application, its documents, the active document or its map
            // counts as not connected rather than throwing.
            if (null == activeEnterpriseApplication ||
                null == activeEnterpriseApplication.Documents ||
                null == activeEnterpriseApplication.Documents.Active ||
                null == activeEnterpriseApplication.Documents.Active.Map)
                return false;

            return activeEnterpriseApplication.Documents.Active.Map.IsConnected(true);
        }

        /// <summary>
        /// Checks if active document belongs to a display model document.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="activeDisplayModel">The active (not empty) display model.</param>
        /// <returns><c>True</c> if the active document belongs to a display model document, otherwise <c>false</c>.</returns>
        internal static bool ActiveDocumentBelongsToDisplayModelDocuments([CanBeNull] Application activeEnterpriseApplication, out IDisplayModel activeDisplayModel)
        {
            // Cleared first, so every early return leaves the out value null; it is set only when
            // the association lookup really runs.
            activeDisplayModel = null;

            // Every case in which the association cannot be checked returns true, so callers treat
            // unknown as belonging. False can come only from the final lookup.
            if (null == activeEnterpriseApplication || !(activeEnterpriseApplication is EnterpriseApplication))
                return true;

            AutoCADDocument activeDocument = AutoCad.DocumentManager.MdiActiveDocument;
            if (null == activeDocument)
                return true;

            IGraphicsGenerator graphicsGenerator = activeEnterpriseApplication.Services.GetService<IGraphicsGenerator>();
            if (null == graphicsGenerator)
                throw new InvalidOperationException("The Application IGraphicsGenerator must be registered.");

            if (null == graphicsGenerator.DocumentManager)
                return true;

            if (null == graphicsGenerator.DisplayModel)
                return true;

            // An empty managed-documents list also counts as belonging. A null list does not stop
            // the check and falls through to GetAssociatedDocuments.
            if (null != graphicsGenerator.DocumentManager.ManagedDocuments && 0 == graphicsGenerator.DocumentManager.ManagedDocuments.Count)
                return true;

            activeDisplayModel = graphicsGenerator.DisplayModel;

            // True when any map document associated with the generator's current model wraps the
            // active AutoCAD drawing, compared with the == operator on the document objects.
            return graphicsGenerator.DocumentManager.GetAssociatedDocuments(graphicsGenerator.DisplayModel).Cast<IMapDocument>().Any(
                mapDocument => mapDocument.AutoCadDocument == activeDocument);
        }

        /// <summary>
        /// Sets an existing or none existing job id on the job handler of the <see cref="activeEnterpriseApplication">active enterprise application</see>.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="jobId">The job id which must be set on the job handler.</param>
        internal static void SetJobIdOnEnterpriseApplication([CanBeNull] EnterpriseApplication activeEnterpriseApplication, [NotNull] long jobId)
        {
            // Without an active document there is no connection to switch jobs on.
            if (null == activeEnterpriseApplication ||
                null == activeEnterpriseApplication.Documents ||
                null == activeEnterpriseApplication.Documents.Active)
                return;

            TBConnection tbConnection = activeEnterpriseApplication.Documents.Active.Connection;
            // Jobs are switched only on connections that both support and enable them.
            if (null == tbConnection || !tbConnection.SupportsJobs || !tbConnection.IsJobEnabled)
                return;

            // Selecting the job that is already selected is skipped.
            if (tbConnection.Jobs.Selected.ID == jobId)
                return;

            // When the indexer returns null for the id, the current job selection is left
            // unchanged.
            Job job = tbConnection.Jobs[jobId];
            if (null != job)
                tbConnection.Jobs.SetSelectedJob(job);
        }

        /// <summary>
        /// Sets an existing or none existing display model resource id for the <see cref="EnterpriseApplication.DisplayModel">enterprise application display model</see>.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="displayModelResourceId">The display model resource id which must be used for getting the display model and its associated documents.</param>
        internal static void SetDisplayModelOnEnterpriseApplication([CanBeNull] EnterpriseApplication activeEnterpriseApplication, [CanBeNull] string displayModelResourceId)
        {
            if (null == activeEnterpriseApplication)
                return;

            IGraphicsGenerator graphicsGenerator = activeEnterpriseApplication.Services.GetService<IGraphicsGenerator>();

            if (null == graphicsGenerator)
                throw new InvalidOperationException("Enterprise Application IGraphicsGenerator must be registered.");

            IDisplayModelRepository displayModelRepository = graphicsGenerator.DisplayModelRepository;
            if (null == displayModelRepository)
                throw new InvalidOperationException("Enterprise Application IGraphicsGenerator.DisplayModelRepository not found.");

            // A null or empty id builds a default model from the generator settings and the
            // workspace. This is the value SaveEnterpriseApplicationDataForBackgroundMode stores
            // when no model was set.
            if (String.IsNullOrEmpty(displayModelResourceId))
                graphicsGenerator.DisplayModel = DefaultDisplayModelCreator.Create(graphicsGenerator.Settings, activeEnterpriseApplication.Workspace);
            else
                if (displayModelRepository.Exists(displayModelResourceId) && (
                    null == graphicsGenerator.DisplayModel ||
                    graphicsGenerator.DisplayModel.ResourceId != displayModelResourceId))
                    graphicsGenerator.DisplayModel = displayModelRepository.Load(displayModelResourceId);
        }

        /// <summary>
        /// Saves IM specific data into the <see cref="BackgroundApplication"/> before switching to direct update mode.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="document">Defines a drawing.</param>
        internal static void SaveEnterpriseApplicationDataForBackgroundMode([CanBeNull] EnterpriseApplication activeEnterpriseApplication, [CanBeNull] AutoCADDocument document)
        {
            // Without a drawing, an enterprise application, a workspace or workspace documents,
            // nothing is saved.
            if (null == document || null == activeEnterpriseApplication || null == activeEnterpriseApplication.Workspace || null == activeEnterpriseApplication.Workspace.Documents)
                return;

            // Values are written to the settings of the active document of the embedded
            // application that manages this drawing. A drawing not managed by an
            // EmbeddedApplication gets nothing.
            Application application = TopobaseLoader.DocumentManager.GetApplication(document);
            if (null != application && application is EmbeddedApplication)
            {
                IGraphicsGenerator graphicsGenerator = activeEnterpriseApplication.Services.GetService<IGraphicsGenerator>();
                if (ReferenceEquals(null, graphicsGenerator))
                    throw new InvalidOperationException("Enterprise Application IGraphicsGenerator must be registered.");
                TBConnection tbConnection = activeEnterpriseApplication.Documents.Active.Connection;
                // The job id is written only when the enterprise connection uses jobs; otherwise
                // this call writes no job entry.
                if (null != tbConnection && tbConnection.SupportsJobs && tbConnection.IsJobEnabled)
                    application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupJobId, Settings.Dependency.VersionAndDrawing, tbConnection.Jobs.Selected.ID);
                // The workspace Guid is stored in its string form, and
                // RetrieveEnterpriseApplicationDataForBackgroundMode parses it back with
                // Guid.TryParse.
                application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupWorkspaceId, Settings.Dependency.VersionAndDrawing, activeEnterpriseApplication.Workspace.ID.ToString());
                application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupWorkspaceName, Settings.Dependency.VersionAndDrawing, activeEnterpriseApplication.Workspace.Name);
                application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupDocumentName, Settings.Dependency.VersionAndDrawing, activeEnterpriseApplication.Documents.Active.Name);
                // An absent model is stored as an empty string, which later makes
                // SetDisplayModelOnEnterpriseApplication create a default model instead of loading
                // one.
                application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupDisplayModelResourceId, Settings.Dependency.VersionAndDrawing,
                    null != graphicsGenerator.DisplayModel ? graphicsGenerator.DisplayModel.ResourceId : String.Empty);
            }            
        }

        /// <summary>
        /// Retrieves IM specific data from the <see cref="BackgroundApplication"/> in order to switch back to embedded mode.
        /// </summary>
        /// <param name="activeEnterpriseApplication">Defines the current enterprise application state of the <see cref="TopobaseLoader"/>.</param>
        /// <param name="document">Defines a drawing.</param>
        /// <param name="jobId">The id of the selected job.</param>
        /// <param name="workspaceId">The id of the active workspace.</param>
        /// <param name="workspaceName">The name of the active workspace.</param>
        /// <param name="documentName">The name of the active document.</param>
        /// <param name="displayModelResourceId">The resource id of the display model.</param>
        internal static void RetrieveEnterpriseApplicationDataForBackgroundMode(
            [CanBeNull] EnterpriseApplication activeEnterpriseApplication,
            [CanBeNull] AutoCADDocument document,
            out long jobId,
            out Guid workspaceId,
            out string workspaceName,
            out string documentName,
            out string displayModelResourceId)
        {
            // These defaults are returned unchanged when the drawing is null or not embedded.
            // jobId starts at 1 unless the enterprise application has a selected job.
            jobId = 1;
            workspaceId = Guid.Empty;
            workspaceName = String.Empty;
            documentName = String.Empty;
            displayModelResourceId = String.Empty;

            if (document == null)
                return;

            // Each link of the chain is checked, so a missing connection, a disabled job feature
            // or no selected job leaves the default job id in place.
            if (null != activeEnterpriseApplication && null != activeEnterpriseApplication.Documents &&
                null != activeEnterpriseApplication.Documents.Active &&
                null != activeEnterpriseApplication.Documents.Active.Connection &&
                activeEnterpriseApplication.Documents.Active.Connection.SupportsJobs &&
                activeEnterpriseApplication.Documents.Active.Connection.IsJobEnabled &&
                null != activeEnterpriseApplication.Documents.Active.Connection.Jobs &&
                null != activeEnterpriseApplication.Documents.Active.Connection.Jobs.Selected)
               jobId = activeEnterpriseApplication.Documents.Active.Connection.Jobs.Selected.ID;

            Application application = TopobaseLoader.DocumentManager.GetApplication(document);
            if (null != application && application is EmbeddedApplication)
            {
                // The job id stored in the drawing settings takes precedence. The enterprise job
                // found above only serves as the default value handed to ReadInt64.
                jobId = application.Documents.Active.Settings.ReadInt64(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupJobId, Settings.Dependency.VersionAndDrawing, jobId);
                string workspaceIdString = application.Documents.Active.Settings.ReadString(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupWorkspaceId, Settings.Dependency.VersionAndDrawing);
                // An empty or unparsable string leaves workspaceId at Guid.Empty, because TryParse
                // sets its out value to Guid.Empty on failure.
                if (!String.IsNullOrEmpty(workspaceIdString))
                    Guid.TryParse(workspaceIdString, out workspaceId);
                workspaceName = application.Documents.Active.Settings.ReadString(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupWorkspaceName, Settings.Dependency.VersionAndDrawing);
                documentName = application.Documents.Active.Settings.ReadString(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupDocumentName, Settings.Dependency.VersionAndDrawing);
                displayModelResourceId = application.Documents.Active.Settings.ReadString(ApplicationSwitchingModesSettingsGroupName, ApplicationSwitchingModesSettingsGroupDisplayModelResourceId, Settings.Dependency.VersionAndDrawing);
            }
        }

        /// <summary>
        /// Sets the state of the document as boolean value for the given key in the <see cref="BackgroundApplication"/>.
        /// </summary>
        /// <param name="key">The registry key.</param>
        /// <param name="value">The new value.</param>
        /// <param name="document">Defines a drawing.</param>
        internal static void SetEmbeddedApplicationState(string key, bool value, [CanBeNull] AutoCADDocument document)
        {
            if (document == null)
                return;

            // Stored under the same settings group as the saved mode data, keyed by the caller's
            // key; a drawing that is not embedded is ignored.
            Application application = TopobaseLoader.DocumentManager.GetApplication(document);
            if (null != application && application is EmbeddedApplication)
                application.Documents.Active.Settings.Write(ApplicationSwitchingModesSettingsGroupName, key, Settings.Dependency.VersionAndDrawing, value);
        }

        /// <summary>
        /// Gets the state of the document as boolean value for the given key from the <see cref="BackgroundApplication"/>.
        /// </summary>
        /// <param name="key">The registry key.</param>
        /// <param name="document">Defines a drawing.</param>
        internal static bool GetEmbeddedApplicationState(string key, [CanBeNull] AutoCADDocument document)
        {
            if (document == null)
                return false;

            Application application = TopobaseLoader.DocumentManager.GetApplication(document);
            // False is also returned for a drawing whose application is missing or not embedded,
            // so callers get the same answer as for a stored false.
            return null != application && application is EmbeddedApplication &&
                   application.Documents.Active.Settings.ReadBoolean(ApplicationSwitchingModesSettingsGroupName, key, Settings.Dependency.VersionAndDrawing);
        }

        /// <summary>
        /// Restores the simple direct update mode (<see cref="EnterpriseApplication"/>) from a background application (<see cref="BackgroundApplication"/>) by closing and reopening
        /// the current document (associated or not associated).
        /// </summary>
        /// <param name="activeDocument">Defines a drawing.</param>
        internal static void RestoreDirectUpdateMode([CanBeNull] AutoCADDocument activeDocument)
        {
            if (null == activeDocument)
                return;

            IDMDocument idmActiveDocument = TopobaseLoader.DocumentManager.GetIDMDocument(activeDocument);

            // The whole chain up to the active connection is required, because its FeatureSource
            // identifies the resources to remove.
            if (idmActiveDocument == null ||
                idmActiveDocument.Application == null || null == idmActiveDocument.Application.Documents ||
                null == idmActiveDocument.Application.Documents.Active ||
                null == idmActiveDocument.Application.Documents.Active.Connection)
                return;

            try
            {
                // Translates the connection's feature source into the resource identifier under
                // which it is registered. Null means it cannot be resolved, and nothing is
                // changed.
                MgResourceIdentifier connectionIdentifier = FeatureServiceManagerFactory.Instance.CurrentFeatureService.GetTranslatedFeatureSourceIdentifer(
                    idmActiveDocument.Application.Documents.Active.Connection.FeatureSource);
                if (null == connectionIdentifier)    // invalid connection
                    return;

                // The resource service performs the deletions below; without it, the method
                // returns before anything is removed or reconnected.
                MgResourceService resourceService = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
                if (null == resourceService)
                    return;

                //delete all feature source resources that point to the offline file
                foreach (FeatureSourceEntry featureSource in new FeatureSourceResourceEnumerator().Where(
                            featureSource => connectionIdentifier.Equals(featureSource.ResourceIdentifier)))
                    resourceService.DeleteResource(featureSource.ResourceIdentifier);

                // The simple restore, which reconnects and closes the drawing, runs only after the
                // matching resources have been deleted.
                RestoreDirectUpdateModeSimple(activeDocument);
            }
            catch (Exception exception)
            {
                // The dialog appears only when HandleException does not handle the error for the
                // application.
                if (!exception.HandleException(idmActiveDocument.Application))
                    ExceptionDialog.Dialog.ShowExceptionDialog(exception, true, false);
            }
        }

        /// <summary>
        /// Restores the direct update mode by reconnecting and closing the given document.
        /// </summary>
        /// <param name="activeDocument">Defines a drawing.</param>
        internal static void RestoreDirectUpdateModeSimple([CanBeNull] AutoCADDocument activeDocument)
        {
            if (null == activeDocument)
                return;

            IDMDocument idmActiveDocument = TopobaseLoader.DocumentManager.GetIDMDocument(activeDocument);

            if (idmActiveDocument == null ||
                idmActiveDocument.Application == null)
                return;

            try
            {
                // The reconnect happens before the drawing is closed. If either step throws, the
                // remaining step is skipped and the error goes to the handler below.
                TopobaseLoader.MapDbConnectInternal(true);
                TopobaseLoader.DocumentManager.CloseDocument(activeDocument);
            }
            catch (Exception exception)
            {
                if (!exception.HandleException(idmActiveDocument.Application))
                    ExceptionDialog.Dialog.ShowExceptionDialog(exception, true, false);
            }
        }

        /// <summary>
        /// Executes the drawing selector dialog in order to get the drawing specific industry sqlite files from an associated drawing.
        /// </summary>
        /// <param name="enterpriseApplication">Defines the current state of the TopobaseLoader.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        /// <param name="progressIndicatorTitle">The title for the progress indicator.</param>
        /// <param name="extractedSqliteFiles">The extracted sqlite files.</param>
        /// <returns>False if an error occurred or the user declined, otherwise <c>true</c>.</returns>
        [NotNull]
        internal static bool GetIndustrySqliteFiles(
            [NotNull] EnterpriseApplication enterpriseApplication, [NotNull] ProgressIndicator progressIndicator, [NotNull] string progressIndicatorTitle, out IList<string> extractedSqliteFiles)
        {
            if (null == progressIndicator)
                throw new ArgumentNullException("progressIndicator");

            extractedSqliteFiles = null;
            // One selector serves both branches and reports through the caller's progress
            // indicator.
            var drawingSelector = new EditSetOfflineEditingDrawingSelector(enterpriseApplication, progressIndicator);
            string message;
            string savedTemplate;
            string saveTemplateTempPath;

            // There are two paths: the workspace carries a template drawing as bytes, or the user
            // is asked whether to pick a drawing.
            if (null != enterpriseApplication.Workspace && null != enterpriseApplication.Workspace.EditSetDrawingTemplate)
            {
                // The template name falls back to Default.dwt when the workspace has none; it is
                // passed with the bytes to GetDrawingFromByteArray.
                savedTemplate = String.IsNullOrEmpty(enterpriseApplication.Workspace.EditSetFileName) ? "Default.dwt" : enterpriseApplication.Workspace.EditSetFileName;
                saveTemplateTempPath = null;

                try
                {
                    progressIndicator.Start(
                        progressIndicatorTitle,
                        Resources.ProgressIndicatorSwitchingEditSetModeMessageReadingDrawing,
                        2);

                    drawingSelector.IsValidationEnabled = false;
                    // The returned path points to the temporary copy, and the finally block
                    // removes its whole folder through DeleteFile.
                    saveTemplateTempPath = drawingSelector.GetDrawingFromByteArray(enterpriseApplication.Workspace.EditSetDrawingTemplate, savedTemplate);

                    // The copy is opened with read-write access and no further paths. On failure,
                    // the selector's message, if there is one, is shown and false is returned.
                    if (!drawingSelector.OpenDrawing(out extractedSqliteFiles, out message,
                        BaseDrawingSelector.DrawingExtensions.SQLite,
                        saveTemplateTempPath, String.Empty, String.Empty, FileAccess.ReadWrite))
                    {
                        if (!String.IsNullOrEmpty(message))
                            ShowTaskDialog(Resources.ExceptionCannotOpenDrawingTemplateMainInstruction, message);

                        return false;
                    }
                }
                catch (Exception exception)
                {
                    // Any exception while writing or opening the template is shown to the user and
                    // turns into false; the temporary folder is still removed.
                    ShowTaskDialog(Resources.ExceptionCannotOpenDrawingTemplateMainInstruction, exception.Message);
                    return false;
                }
                finally
                {
                    DeleteFile(saveTemplateTempPath);
                }
            }
            else
            {
                // Without a template, the user first confirms that a drawing should be chosen
                // instead; No ends the switch with false.
                var taskDialog = new Autodesk.Windows.TaskDialog
                    {
                        AllowDialogCancellation = false,
                        WindowTitle = ProductInfo.ClientProductName,
                        MainInstruction = Resources.ExceptionMissingDrawingTemplateMainInstruction,
                        ContentText = Resources.ExceptionMissingDrawingTemplateContentText,
                        CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Yes | Autodesk.Windows.TaskDialogCommonButtons.No,
                        MainIcon = Autodesk.Windows.TaskDialogIcon.Warning
                    };

                if (taskDialog.Show(AutoCad.MainWindow.Handle) == (int)DialogResult.No)
                    return false;

                // Unlike the template branch, no drawing path is passed here and access is
                // read-only.
                if (!drawingSelector.OpenDrawing(out extractedSqliteFiles, out message,
                    BaseDrawingSelector.DrawingExtensions.SQLite,
                    String.Empty, String.Empty, String.Empty, FileAccess.Read))
                {
                    if (!String.IsNullOrEmpty(message))
                        ShowTaskDialog(Resources.ExceptionCannotOpenDrawingTemplateMainInstruction, message);

                    return false;
                }
            }

            // True is reached only after a successful OpenDrawing in either branch.
            return true;
        }

        /// <summary>
        /// Extracts features from source connection  to target connection based on the IDisplayModel's IDisplayModelMapLayers.
        /// If <paramref name="layerId"/> is set extract features from source connection  to target connection based on the IDisplayModel's IDisplayModelMapLayers, but don't delete features in configured geometry and attribute tables.
        /// </summary>
        /// <param name="sourceConnection">The source connection.</param>
        /// <param name="targetConnection">The target connection.</param>
        /// <param name="application">The current active topobase application.</param>
        /// <param name="layerId">The resource id for the layer.</param>
        /// <param name="document">The current document. Must not be <see langword="null"/>.</param>
        /// <param name="totalNumberOfFeaturesExtracted">The total number of features extracted.</param>
        /// <param name="progressIndicator">A progress indicator.</param>
        /// <returns>False if an error is occurred, otherwise <c>true</c>.</returns>
        internal static bool Extract(
            [NotNull] TBConnection sourceConnection,
            [NotNull] TBConnection targetConnection,
            [NotNull] Application application,
            [CanBeNull] String layerId,
            [NotNull] AutoCADDocument document,
            out int totalNumberOfFeaturesExtracted,
            [CanBeNull] ProgressIndicator progressIndicator = null)
        {
            if (null == sourceConnection)
                throw new ArgumentNullException("sourceConnection");

            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            if (null == application)
                throw new ArgumentNullException("application");

            if (null == document)
                throw new ArgumentNullException("document");

            // Declared outside the try so the finally block can reattach whatever was detached,
            // even when the extract fails.
            IEnumerable<IRuleEntity> rulesToReattach = null;
            totalNumberOfFeaturesExtracted = 0;

            try
            {
                // Both FDO connections must pass TestConnection. If either fails, false is
                // returned before any rule is detached, and the finally call then receives null
                // and does nothing.
                IConnection sourceConnectionFdo = GetFdoConnection(sourceConnection);
                if (null == sourceConnectionFdo)
                    return false;
                IConnection targetConnectionFdo = GetFdoConnection(targetConnection);
                if (null == targetConnectionFdo)
                    return false;

                // Rules on the target are detached for the whole exchange and restored in the
                // finally block, so they are not attached while the copied features are written.
                rulesToReattach = DetachFeatureRules(targetConnection);

                using (var exchangeService = new SyncService())
                {
                    #region create mapping

                    // Maps each mapped class name to whether progress has already counted it. Null
                    // or empty means no class exists in both source and target.
                    IDictionary<string, bool> allFeatureClassNames;

                    var mappingConfiguration = new MappingConfiguration();
                    // Each schema name is the first feature schema of its connection, or null if
                    // that connection is closed or has no feature source.
                    var mappingSchema = new MappingSchema
                        {
                            SourceSchemaName = GetSchemaName(sourceConnection),
                            TargetSchemaName = GetSchemaName(targetConnection)
                        };
                    // Builds the mapping classes and returns the feature count taken from the
                    // drawing's layers, which is used only for the limit check below.
                    int numberOfFeaturesToBeExtracted = CreateMappingClassesFromDisplayModel(
                        application, mappingSchema, sourceConnection, targetConnection, layerId, out allFeatureClassNames);

                    if (null != progressIndicator && progressIndicator.IsCanceled())
                        return false;

                    // With no common class there is nothing to copy. The indicator is ended before
                    // the error dialog is shown, and false is returned.
                    if (null == allFeatureClassNames || 0 == allFeatureClassNames.Count)
                    {
                        if (null != progressIndicator)
                            progressIndicator.End();
                        Autodesk.Windows.TaskDialog taskDialog = new Autodesk.Windows.TaskDialog
                            {
                                WindowTitle = ProductInfo.ClientProductName,
                                MainInstruction = Resources.NoFeatureClassIsCommonInSourceAndTargetMainInstruction,
                                CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Ok,
                                MainIcon = Autodesk.Windows.TaskDialogIcon.Error
                            };

                        taskDialog.Show(AutoCad.MainWindow.Handle);
                        return false;
                    }

                    // The feature limit is checked only for a full extract; a layer refresh
                    // (layerId set) never shows the prompt.
                    if (String.IsNullOrEmpty(layerId) && CancelEditSetOrOfflineEditingWhenFeatureLimitExceeds(numberOfFeaturesToBeExtracted, progressIndicator))
                        return false;

                    if (null != progressIndicator && progressIndicator.IsCanceled())
                        return false;

                    // Restricts the copy to features whose envelope intersects the current view
                    // polygon built by GetExtractSpatialFilter.
                    mappingSchema.SetSpatialFilter(OSGeo.FDO.Filter.SpatialOperations.EnvelopeIntersects, GetExtractSpatialFilter(application));

                    mappingConfiguration.MappingSchemas.Add(mappingSchema);

                    // The configuration and both providers are set here, before the service is
                    // used for Extract or Refresh below.
                    exchangeService.ExchangeConfiguration = mappingConfiguration;
                    exchangeService.SourceProvider = SyncIMSourceProvider.CreateSyncProvider(sourceConnectionFdo);
                    exchangeService.TargetProvider = SyncIMTargetProvider.CreateSyncProvider(targetConnectionFdo);

                    #endregion create mapping

                    // Set by the progress handler when the user cancels, and checked after Extract
                    // returns so a cancelled run reports false.
                    bool extractProcessCanceled = false;
                    if (null != progressIndicator)
                    {
                        int featureClassCount = 0;
                        double divisor = 0;
                        double lastActualPercentage = 0;
                        bool progressEventIsAlreadyActive = false;
                        exchangeService.ProgressFrequency = 100;
                        // divisor is the number of classes per percent. With 4 classes it is 0.04,
                        // so the first newly seen class gives Math.Round(1 / 0.04) = 25 percent,
                        // the second 50 and the third 75.
                        if (null != allFeatureClassNames && 0 < allFeatureClassNames.Count)
                            divisor = (double)allFeatureClassNames.Count / 100;
                        exchangeService.ProgressEvent += (args) =>
                            {
                                if (progressIndicator.IsCanceled())
                                {
                                    // Stopped tells the service to end the exchange, and the flag
                                    // records that the stop came from the user.
                                    args.Status = ProgressStatus.Stopped;
                                    extractProcessCanceled = true;
                                    return;
                                }
                                // progressEventIsAlreadyActive skips the body if the handler is
                                // entered again while it is running; the finally block clears it
                                // on every exit, including the early return.
                                if (!progressEventIsAlreadyActive && null != allFeatureClassNames && 0 < allFeatureClassNames.Count)
                                {
                                    try
                                    {
                                        progressEventIsAlreadyActive = true;
                                        // A class already marked true has been counted, so later
                                        // events for it do not move the percentage.
                                        if (allFeatureClassNames.ContainsKey(args.CurrentClassName) &&
                                            allFeatureClassNames[args.CurrentClassName])
                                            return;

                                        ++featureClassCount;
                                        // Class names reported by the service that were not in the
                                        // mapping are added and counted too, so the count can
                                        // exceed the number of mapped classes.
                                        if (allFeatureClassNames.ContainsKey(args.CurrentClassName))
                                            allFeatureClassNames[args.CurrentClassName] = true;
                                        else
                                            allFeatureClassNames.Add(args.CurrentClassName, true);

                                        double actualPercentage = Math.Round(featureClassCount / divisor);
                                        // At 100 or more, the message repeats the last percentage
                                        // below 100. In the 4 class example the fourth class
                                        // computes 100, so 75 stays shown until the full value is
                                        // written after Extract completes.
                                        if (actualPercentage >= 100)
                                        {
                                            progressIndicator.Message = String.Format(Resources.ProgressIndicatorSwitchingEditSetOrOfflineModeMessageCopyData, lastActualPercentage);
                                            return;
                                        }

                                        lastActualPercentage = actualPercentage;
                                        progressIndicator.Message = String.Format(
                                            Resources.ProgressIndicatorSwitchingEditSetOrOfflineModeMessageCopyData,
                                            actualPercentage);
                                    }
                                    finally
                                    {
                                        progressEventIsAlreadyActive = false;
                                    }
                                }
                            };
                    }

                    // An empty layerId means a full extract; otherwise only the already extracted
                    // data is refreshed.
                    if (String.IsNullOrEmpty(layerId))
                    {
                        // Label definitions are aligned before the exchange copies features, and
                        // template relations are fixed after it.
                        HandleTargetLabelDefinitionTable(sourceConnection, targetConnection);
                        // The count returned by the service becomes the out value even when the
                        // run was cancelled and false is returned.
                        totalNumberOfFeaturesExtracted = exchangeService.Extract();
                        if (extractProcessCanceled)
                            return false;

                        // The final 100 percent message is written here, because the progress
                        // handler never shows 100 itself.
                        if (null != progressIndicator)
                            progressIndicator.Message = String.Format(Resources.ProgressIndicatorSwitchingEditSetOrOfflineModeMessageCopyData, 100);

                        HandleTargetTemplateRelations(sourceConnection, targetConnection);
                    }
                    else
                    {
                        // A refresh runs only when the service has no modified features waiting. A
                        // single modified feature is enough to refuse: an error message is pushed
                        // onto the error stack and false is returned.
                        if (!exchangeService.ModifiedFeatures.ReadNext())   // no modified features found
                        {
                            totalNumberOfFeaturesExtracted = exchangeService.Refresh();
                        }
                        else
                        {
                            ErrorStackWrapper.ErrorStack.Push(Resources.EditSetRefreshLayerWhenMod);
                            return false;
                        }
                    }
                }
            }
            catch (OSGeo.FDO.Common.Exception exception)
            {
                // FDO exceptions and all other exceptions are handled the same way: logged, shown
                // in an error dialog, and turned into false.
                log.Error("Extract process failed while switching to Edit Set- or Offline Mode!", exception);
                ShowTaskDialog(Resources.ExceptionExtractDataProcessMainInstruction, exception.Message);
                return false;
            }
            catch (Exception exception)
            {
                log.Error("Extract process failed while switching to Edit Set- or Offline Mode!", exception);
                ShowTaskDialog(Resources.ExceptionExtractDataProcessMainInstruction, exception.Message);
                return false;
            }
            finally
            {
                // Reattaches the rules detached above on every path, including the early returns
                // inside the try.
                AttachFeatureRules(targetConnection, rulesToReattach);
            }

            return true;
        }

        /// <summary>
        /// Gets <see cref="OSGeo.FDO.Connections.IConnection"/> of a topobase connection.
        /// </summary>
        /// <param name="tbConnection">The <see cref="TBConnection">topobase connection</see>.</param>
        /// <returns>The <see cref="OSGeo.FDO.Connections.IConnection"/> or <c>null</c> if the connection could not be opened.</returns>
        [CanBeNull]
        internal static IConnection GetFdoConnection([NotNull] TBConnection tbConnection)
        {
            if (null == tbConnection)
                throw new ArgumentNullException("tbConnection");

            // The same translated identifier is used both for the connection test and for
            // obtaining the FDO connection.
            MgResourceIdentifier connectionIdentifier = FeatureServiceManagerFactory.Instance.CurrentFeatureService.GetTranslatedFeatureSourceIdentifer(tbConnection.FeatureSource);
            var featureService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as AcMapFeatureService;

            // A feature service that is not an AcMapFeatureService also yields null.
            if (null == featureService)
                return null;

            try
            {
                // The wait cursor is shown only around TestConnection; the finally block restores
                // the default cursor whether the test passes or throws.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                featureService.TestConnection(connectionIdentifier);
            }
            catch (Exception ex)
            {
                // A failed test is logged with its message only and reported as null, which the
                // callers here turn into false.
                log.Error(ex.Message);
                return null;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

            return featureService.GetFdoConnection(connectionIdentifier);
        }

        /// <summary>
        /// Detaches all feature rules from rule engine.
        /// </summary>
        /// <param name="targetConnection">Defines a connection.</param>
        /// <returns>An enumeration of detached rules.</returns>
        [CanBeNull]
        private static IEnumerable<IRuleEntity> DetachFeatureRules([NotNull] TBConnection targetConnection)
        {
            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            IEnumerable<IRuleEntity> detachedRules = null;

            // Without a rule plug-in handler there are no rules to detach, and null is returned.
            FeatureRulePlugInHandler featureRulePlugInHandler = targetConnection.GetFeatureRulesPlugInHandler();
            if (null != featureRulePlugInHandler)
            {
                RuleEngine engine = featureRulePlugInHandler.Engine;
                // The rule list is taken before DetachRules so that AttachFeatureRules has it to
                // attach again later.
                detachedRules = engine.GetRules();
                engine.DetachRules();
            }

            return detachedRules;
        }

        /// <summary>
        /// Reattaches the rules returned by DetachFeatureRules to the same connection's rule
        /// engine, one at a time. Null or empty input does nothing, and so does a connection
        /// without a rule plug-in handler.
        /// </summary>
        private static void AttachFeatureRules([NotNull] TBConnection targetConnection, [CanBeNull] IEnumerable<IRuleEntity> featureRulesToAttach)
        {
            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            if (null == featureRulesToAttach || 0 == featureRulesToAttach.Count())
                return;

            FeatureRulePlugInHandler featureRulePlugInHandler = targetConnection.GetFeatureRulesPlugInHandler();
            if (null != featureRulePlugInHandler)
            {
                RuleEngine engine = featureRulePlugInHandler.Engine;
                foreach (IRuleEntity ruleToBeAttached in featureRulesToAttach)
                    engine.AttachRule(ruleToBeAttached);
            }
        }

        /// <summary>
        /// Creates mapping classes from a display model's map layers.
        /// </summary>
        /// <param name="application">The current active topobase application.</param>
        /// <param name="mappingSchema">Defines a mapping schema.</param>
        /// <param name="sourceConnection">A source connection used for getting the current extent.</param>
        /// <param name="targetConnection">A target connection.</param>
        /// <param name="layerId">The resource id of the layer.</param>
        /// <param name="featureClassNames">The feature class names to be extracted.</param>
        /// <returns>The total number of features to be extracted.</returns>
        [NotNull]
        private static int CreateMappingClassesFromDisplayModel(
            [NotNull] Application application, [NotNull] MappingSchema mappingSchema, [NotNull] TBConnection sourceConnection, [NotNull] TBConnection targetConnection, [CanBeNull] String layerId, out IDictionary<string, bool> featureClassNames)
        {
            if (null == application)
                throw new ArgumentNullException("application");

            if (null == mappingSchema)
                throw new ArgumentNullException("mappingSchema");

            if (null == sourceConnection)
                throw new ArgumentNullException("sourceConnection");

            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (null == graphicsGenerator)
                throw new InvalidOperationException("Application IGraphicsGenerator must be registered.");

            // The model being drawn defines which classes are mapped. With no model nothing is
            // mapped, featureClassNames stays null, and Extract reports that no class is common.
            IDisplayModel displayModel = graphicsGenerator.DisplayModel;
            GwsInterface gwsInterface = null;
            int totalNumberOfFeaturesExtracted = 0;

            featureClassNames = null;

            try
            {
                // Feature counts come from the drawing's layers through GwsInterface. Without an
                // active drawing database the count stays 0, but classes are still mapped.
                AutoCADDocument document = AutoCad.DocumentManager.MdiActiveDocument;
                if (document != null && document.Database != null)
                    gwsInterface = new GwsInterface(document.Database);

                if (null != displayModel)
                {
                    ISchemaInfo sourceConnectionSchemaInfo = sourceConnection.GetSchemaInfo();
                    IList<string> factoryClassNamesExtracted = new List<string>();

                    double minX, minY, maxX, maxY;
                    // When an extent exists, counts are limited to the current view box, which is
                    // the same box Extract uses as its spatial filter.
                    bool hasCurrentExtent = GetCurrentExtent(application, out minX, out minY, out maxX, out maxY);

                    foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
                    {
                        foreach (IDisplayModelMapLayer displayModelMapLayer in displayModelMap.Layers)
                        {
                            // don't add to number of features when the layer is empty
                            if (String.IsNullOrEmpty(layerId) && null != gwsInterface && gwsInterface.IsLayerEmpty(displayModelMapLayer.MapLayerResourceId))
                                continue;

                            // Example: two non-empty layers with 120 and 30 features in view make
                            // the returned count 150. A layer that fails the industry model checks
                            // below still adds to the count.
                            if (null != gwsInterface)
                            {
                                if (!hasCurrentExtent)
                                    totalNumberOfFeaturesExtracted +=
                                        gwsInterface.GetLayerFeatureCount(displayModelMapLayer.MapLayerResourceId);
                                else
                                    totalNumberOfFeaturesExtracted +=
                                        gwsInterface.GetLayerFeatureCount(displayModelMapLayer.MapLayerResourceId, minX, minY, maxX, maxY);
                            }

                            // Layers not flagged as possible industry model layers are counted but
                            // never mapped.
                            if (!displayModelMapLayer.MayBeIndustryModelLayer)
                                continue;

                            #region continue if feature class is not an industry model specific one

                            ISchemaTable schemaTable;
                            // A class missing from the source schema is skipped.
                            if (!sourceConnectionSchemaInfo.TryGetTable(displayModelMapLayer.FeatureClassName, out schemaTable))
                                continue;

                            // A view is mapped through its underlying geometry feature classes,
                            // while a table is mapped under its own name. The Contains checks keep
                            // each name once when several layers share a class.
                            if (schemaTable.IsView)
                            {
                                FeatureClass viewFeatureClass = sourceConnection.FeatureClasses[displayModelMapLayer.FeatureClassName];
                                if (null == viewFeatureClass)
                                    continue;

                                IList<FeatureClass> geometryFeatureClassesFromView;
                                if (viewFeatureClass.TryGetGeometryFeatureClassesFromView(out geometryFeatureClassesFromView))
                                {
                                    foreach (FeatureClass geomFeatureClass in geometryFeatureClassesFromView)
                                    {
                                        if (!factoryClassNamesExtracted.Contains(geomFeatureClass.Name))
                                            factoryClassNamesExtracted.Add(geomFeatureClass.Name);
                                    }
                                }
                            }
                            else
                            {
                                if (!factoryClassNamesExtracted.Contains(displayModelMapLayer.FeatureClassName))
                                    factoryClassNamesExtracted.Add(displayModelMapLayer.FeatureClassName);
                            }

                            #endregion continue if feature class is not an industry model specific one
                        }
                    }

                    #region add feature group class name as filter to use only feature groups

                    // Feature groups are added only when both sides have the class, it is not
                    // already listed, and the source holds at least one row.
                    if (sourceConnection.FeatureClasses.Contains(TB_FEATURE_GROUP) &&
                        targetConnection.FeatureClasses.Contains(TB_FEATURE_GROUP) &&
                        !factoryClassNamesExtracted.Contains(TB_FEATURE_GROUP) &&
                        0 < sourceConnection.FeatureClasses[TB_FEATURE_GROUP].GetFeatureCount())
                        factoryClassNamesExtracted.Add(TB_FEATURE_GROUP);

                    #endregion add feature group class name as filter to use only feature groups

                    // Created only when a model exists. Every value starts false, meaning progress
                    // has not yet counted that class.
                    featureClassNames = new Dictionary<string, bool>();

                    #region add feature class name filters for matching feature classes

                    foreach (string factoryClassNameExtracted in factoryClassNamesExtracted)
                    {
                        // Classes absent from the target are left out, and each mapping class uses
                        // the same name for source and target.
                        if (targetConnection.FeatureClasses.Contains(factoryClassNameExtracted))
                        {
                            var mappingClass = new MappingClass
                            {
                                SourceClassName = factoryClassNameExtracted,
                                TargetClassName = factoryClassNameExtracted
                            };
                            mappingSchema.MappingClasses.Add(mappingClass);
                            featureClassNames.Add(factoryClassNameExtracted, false);
                        }
                    }

                    #endregion add feature class name filters for matching feature classes
                }
            }
            finally
            {
                // The GwsInterface is disposed even when counting or schema access throws.
                if (null != gwsInterface)
                    gwsInterface.Dispose();
            }


            // The count is taken from the drawing's layers, not queried from the source database,
            // and Extract uses it only for the limit prompt.
            return totalNumberOfFeaturesExtracted;
        }

        /// <summary>
        /// Gets the MgFeatureSchema.Name of the first MgFeatureSchema from the MgFeatureSchemaCollection.
        /// </summary>
        /// <param name="connection">A connection.</param>
        /// <returns>The name of the first schema or <c>null</c>.</returns>
        [CanBeNull]
        private static string GetSchemaName([NotNull] TBConnection connection)
        {
            if (null == connection)
                throw new ArgumentNullException("connection");

            // A closed connection, or one without a feature source, yields null and leaves that
            // side's schema name unset in the mapping.
            if (!connection.IsOpen || String.IsNullOrEmpty(connection.FeatureSource))
                return null;

            var featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);

            var connectionIdentifier = new MgResourceIdentifier(connection.FeatureSource);
            var schemaCollection = featureService.DescribeSchema(connectionIdentifier, String.Empty);

            // Only the first schema name is used; an empty collection yields null through
            // FirstOrDefault.
            return ReferenceEquals(null, schemaCollection) ? null : schemaCollection.Select(featureSchema => featureSchema.Name).FirstOrDefault();
        }

        /// <summary>
        /// Gets the extract spatial filter.
        /// </summary>
        /// <param name="application">The current active topobase application.</param>
        /// <returns>The envelope string.</returns>
        [CanBeNull]
        internal static string GetExtractSpatialFilter([NotNull] Application application)
        {
            if (null == application)
                throw new ArgumentNullException("application");

            #region get current extent from active drawing

            double minX, minY, maxX, maxY;
            // The view box becomes a closed WKT ring of five points. With minX 90, minY 45, maxX
            // 110 and maxY 55 the text is POLYGON ((90 45, 110 45, 110 55, 90 55, 90 45)).
            // InvariantCulture keeps '.' as the decimal separator whatever the user's locale.
            if (GetCurrentExtent(application, out minX, out minY, out maxX, out maxY))
                return string.Format(CultureInfo.InvariantCulture, "POLYGON (({0} {1}, {2} {3}, {4} {5}, {6} {7}, {8} {9}))",
                    minX, minY,
                    maxX, minY,
                    maxX, maxY,
                    minX, maxY,
                    minX, minY);

            // With no active drawing, null is returned and the mapping's spatial filter receives
            // no polygon.
            return null;

            #endregion get current extent from active drawing
        }

        /// <summary>
        /// Gets the current extent of the current drawing.
        /// </summary>
        /// <param name="application">The current active topobase application.</param>
        /// <param name="minX">The minimum x value.</param>
        /// <param name="minY">The minimum y value.</param>
        /// <param name="maxX">The maximum x value.</param>
        /// <param name="maxY">The maximum y value.</param>
        /// <returns>True it the current extent of the active drawing can be retrieved, otherwise false.</returns>
        private static bool GetCurrentExtent(
            [NotNull] Application application, out double minX, out double minY, out double maxX, out double maxY)
        {
            if (null == application)
                throw new ArgumentNullException("application");

            // The outputs are NaN whenever false is returned.
            minX = minY = maxX = maxY = Double.NaN;

            AutoCADDocument activeDocument = AutoCad.DocumentManager.MdiActiveDocument;
            if (null == activeDocument)
                return false;

            // The current view is disposed as soon as its values have been read.
            using (var activeView = activeDocument.Editor.GetCurrentView())
            {
                var center = activeView.CenterPoint;
                // Width and height are halved to reach the edges from the centre. A view centred
                // at (100, 50) that is 40 wide and 20 high gives x from 80 to 120 and y from 40 to
                // 60.
                double width = activeView.Width * 0.5;
                double height = activeView.Height * 0.5;
                minX = center.X - width;
                minY = center.Y - height;
                maxX = center.X + width;
                maxY = center.Y + height;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the extract should be cancelled because the estimated feature count is
        /// above the limit and the user did not choose Yes. At or below the limit it returns false
        /// without showing anything. The dialog carries a hideable Id and a verification option;
        /// the stored entry for that Id is removed whenever the result is a cancel, so the next
        /// oversized extract asks again.
        /// </summary>
        internal static bool CancelEditSetOrOfflineEditingWhenFeatureLimitExceeds(int numberOfFeaturesToBeExtracted, [CanBeNull] ProgressIndicator progressIndicator)
        {
            if (numberOfFeaturesToBeExtracted <= EditSetModeOfflineEditingExtractFeaturesLimit)
                return false;

            // Create the task dialog
            var taskDialog = new Autodesk.Windows.TaskDialog
                {
                    Id = EditSetModeOfflineEditingExtractFeaturesLimitTaskDialogId,
                    MainInstruction = String.Format(Resources.LimitExceedsTaskDialogMainInstruction, numberOfFeaturesToBeExtracted),
                    MainIcon = Autodesk.Windows.TaskDialogIcon.Warning,
                    UseCommandLinks = true,
                    VerificationText = Resources.LimitExceedsTaskDialogVerificationText,
                    CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Yes | Autodesk.Windows.TaskDialogCommonButtons.No,
                    WindowTitle = ProductInfo.ClientProductName,
                    VerificationHandlerData =
                        String.Format("{0}|{1}|{2}", Resources.LimitExceedsTaskDialogVerificationHandlerDataFeatureName, Resources.LimitExceedsTaskDialogVerificationHandlerDataDialogName, Resources.LimitExceedsTaskDialogVerificationHandlerDataTitle),
                    ContentText = String.Empty
                };
            // Show the task dialog
            if (!Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary.ContainsKey(EditSetModeOfflineEditingExtractFeaturesLimitTaskDialogId) && null != progressIndicator)
                progressIndicator.End();

            // The indicator has already been ended, unless the settings dictionary held an entry
            // for this dialog id. Yes continues the switch: the indicator is started again with
            // the copy preparation message, and false means do not cancel.
            if (taskDialog.Show(AutoCad.MainWindow.Handle) == (int)DialogResult.Yes)
            {
                if (null != progressIndicator)
                    progressIndicator.Start(Resources.ProgressIndicatorSwitchingEditSetModeTitle, Resources.ProgressIndicatorSwitchingEditSetOrOfflineModeMessagePrepareCopyData, 0);
                return false;
            }

            // reset explicitly the verification text for all left processes
            if (null != Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary && Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary.ContainsKey(EditSetModeOfflineEditingExtractFeaturesLimitTaskDialogId))
                Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary.Remove(EditSetModeOfflineEditingExtractFeaturesLimitTaskDialogId);

            // Any answer other than Yes cancels the extract.
            return true;
        }

        /// <summary>
        /// Handles (deletes and modifies) templates.
        /// </summary>
        /// <param name="sourceConnection">Defines a source connection.</param>
        /// <param name="targetConnection">Defines a target connection.</param>
        private static void HandleTargetTemplateRelations([NotNull] TBConnection sourceConnection, [NotNull] TBConnection targetConnection)
        {
            if (null == sourceConnection)
                throw new ArgumentNullException("sourceConnection");

            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            // Nothing needs fixing when the target has no templates.
            if (null == targetConnection.Templates || 0 == targetConnection.Templates.Count)
                return;

            // Templates to delete are collected first and removed after the loop, so the
            // collection is not changed while it is being enumerated.
            var templatesToBeDeleted = new List<Template>();
            // Maps a source relation id to the id of the target relation with the same child and
            // parent table and column.
            var modifiedRelationIdForEntryId = new Dictionary<long, long>();
            // Source relation ids already known to have no counterpart in the target. Any later
            // template that uses one is marked for deletion without another lookup.
            var skippedRelationIds = new List<long>();

            foreach (Template template in targetConnection.Templates)
            {
                foreach (TemplateRelation templateRelation in template.Relations)
                {
                    if (skippedRelationIds.Contains(templateRelation.RelationID))
                    {
                        if (!templatesToBeDeleted.Contains(template))
                            templatesToBeDeleted.Add(template);
                        // One unmatched relation is enough to mark the template, so the rest of
                        // its relations are not inspected.
                        break;
                    }

                    // An id that is already mapped needs no second lookup.
                    if (modifiedRelationIdForEntryId.ContainsKey(templateRelation.RelationID))
                        continue;

                    // Ids unknown in the source are skipped, and their rows keep their value.
                    Relation relation = sourceConnection.Relations[templateRelation.RelationID];
                    if (null == relation)
                        continue;

                    // The target relation is found by child and parent table and column, because
                    // the numeric ids of the two databases are compared only through this map.
                    Relation relationOfTarget = targetConnection.Relations[
                                                    relation.ChildTableName, relation.ChildColumnName, relation.ParentTableName, relation.ParentColumnName];

                    if (null == relationOfTarget)
                    {
                        if (!templatesToBeDeleted.Contains(template))
                            templatesToBeDeleted.Add(template);
                        skippedRelationIds.Add(templateRelation.RelationID);
                        break;
                    }

                    // Example: source relation 5, matching target relation 12, is recorded as 5 to
                    // 12.
                    if (!modifiedRelationIdForEntryId.ContainsKey(templateRelation.RelationID))
                        modifiedRelationIdForEntryId.Add(templateRelation.RelationID, relationOfTarget.ID);
                }
            }

            // A failed deletion is logged for that template and does not stop the other deletions
            // or the id update.
            foreach (Template templateToBeDeleted in templatesToBeDeleted)
            {
                try
                {
                    targetConnection.Templates.Remove(templateToBeDeleted);
                    log.Warn(String.Format("The Template '{0}' is removed from the target embedded database file, because of invalid {1}.{2} entries!",
                        templateToBeDeleted.Name, TemplateRelationTableName, TemplateRelationColumnNameRelationId));
                }
                catch (Exception ex)
                {
                    string message = String.Format("The deletion of the Template '{0}' has failed!", templateToBeDeleted.Name);
                    log.Error(message, ex);
                }
            }

            try
            {
                // All source relation ids are rewritten to their target ids in one UPDATE, so each
                // row is remapped exactly once. If the update fails, the error is only logged.
                if (0 < modifiedRelationIdForEntryId.Count)
                {
                    using (var command = targetConnection.CreateCommand())
                    {
                        // Each pair adds a WHEN branch with numbered parameters. For the map 5 to
                        // 12 and 7 to 3 the text becomes UPDATE TB_TEMPLATE_RELATION SET
                        // ID_RELATIONS = CASE ID_RELATIONS WHEN :existingIdRelationValue0 THEN
                        // :newIdRelationValue0 WHEN :existingIdRelationValue1 THEN
                        // :newIdRelationValue1 ELSE ID_RELATIONS END, with 5, 12, 7 and 3 bound to
                        // those parameters.
                        var cases = new List<string>();
                        foreach (var modifiedRelationIdForEntry in modifiedRelationIdForEntryId)
                        {
                            string index = cases.Count.ToString(CultureInfo.InvariantCulture);
                            cases.Add(String.Format("WHEN :existingIdRelationValue{0} THEN :newIdRelationValue{0}", index));
                            command.Parameters.Add(new DataParameter(":existingIdRelationValue" + index, DbDataType.Long, modifiedRelationIdForEntry.Key, System.Data.ParameterDirection.Input));
                            command.Parameters.Add(new DataParameter(":newIdRelationValue" + index, DbDataType.Long, modifiedRelationIdForEntry.Value, System.Data.ParameterDirection.Input));
                        }
                        // Without a WHERE clause every row is visited, and the ELSE branch keeps
                        // ids that have no mapping.
                        string commandText = String.Format("UPDATE {0} SET {1} = CASE {1} {2} ELSE {1} END",
                            TemplateRelationTableName, TemplateRelationColumnNameRelationId, String.Join(" ", cases));
                        command.CommandText = commandText;
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("The update of the {0}.{1} column in the embedded database file has failed while switching to Edit Set- or Offline mode!",
                    TemplateRelationTableName, TemplateRelationColumnNameRelationId);
                log.Error(message, ex);
            }
        }

        /// <summary>
        /// Renames the existing external labels in the source connection, in order to make unique label id's for external labels!
        /// </summary>
        /// <param name="sourceConnection">Defines a source connection.</param>
        /// <param name="targetConnection">Defines a target connection.</param>
        private static void HandleTargetLabelDefinitionTable([NotNull] TBConnection sourceConnection, [NotNull] TBConnection targetConnection)
        {
            if (null == sourceConnection)
                throw new ArgumentNullException("sourceConnection");

            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            // For each source label definition: if the target has one with the same ID and that ID
            // is 10000 or more, the target entry is removed and replaced by a copy of the source.
            // Below 10000 only LabelID is brought in line, and definitions missing from the target
            // are added as copies.
            foreach (LabelDef sourceLabelDef in sourceConnection.LabelDefs)
            {
                LabelDef targetLabelDef = targetConnection.LabelDefs[sourceLabelDef.ID];
                if (null != targetLabelDef)
                {
                    // Example: source ID 10003 found in the target is removed and re-added from
                    // the source, while source ID 42 found in the target only gets its LabelID
                    // overwritten when the two differ.
                    if (sourceLabelDef.ID >= 10000)
                    {
                        targetConnection.LabelDefs.Remove(targetLabelDef);
                    }
                    else
                    {
                        // update id in target connection

                        if (targetLabelDef.LabelID == sourceLabelDef.LabelID)
                            continue;

                        // Update writes the changed LabelID of this definition back to the target.
                        targetLabelDef.LabelID = sourceLabelDef.LabelID;
                        targetLabelDef.Update();
                        continue;
                    }
                }

                // Reached both for IDs missing from the target and for IDs of 10000 or more after
                // their removal.
                targetConnection.LabelDefs.Add(CreateNewTargetLabelDefinition(targetConnection, sourceLabelDef));
            }
        }

        /// <summary>
        /// Builds a label definition bound to the target connection from the listed values of the
        /// source definition, keeping its ID and LabelID; IsRelativeOrientation is passed as 1 or
        /// 0. It is only constructed here, and the caller adds it to the target's LabelDefs.
        /// </summary>
        [NotNull]
        private static LabelDef CreateNewTargetLabelDefinition([NotNull] TBConnection targetConnection, [NotNull] LabelDef sourceLabelDef)
        {
            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            if (null == sourceLabelDef)
                throw new ArgumentNullException("sourceLabelDef");

            LabelDef targetLabelDef = new LabelDef(
                targetConnection,
                sourceLabelDef.ID,
                sourceLabelDef.LabelID,
                sourceLabelDef.Name,
                sourceLabelDef.SelectStatement,
                sourceLabelDef.Example,
                sourceLabelDef.PositionAlongObject,
                sourceLabelDef.AbsoluteOffsetY,
                sourceLabelDef.AbsoluteOffsetX,
                sourceLabelDef.RelativeOffsetY,
                sourceLabelDef.RelativeOffsetX,
                sourceLabelDef.Orientation,
                sourceLabelDef.IsRelativeOrientation ? 1 : 0,
                sourceLabelDef.AutoLabel,
                sourceLabelDef.UserSelectsPosition,
                sourceLabelDef.OverwriteLabelTextWithNull,
                sourceLabelDef.ScaleSelectStatement,
                sourceLabelDef.Scale,
                sourceLabelDef.Prefix,
                sourceLabelDef.Suffix,
                sourceLabelDef.Active,
                sourceLabelDef.TextReadable,
                sourceLabelDef.GeomSelectStatement,
                sourceLabelDef.HorizontalAlignment,
                sourceLabelDef.VerticalAlignment);

            return targetLabelDef;
        }

        /// <summary>
        /// Deletes the directory containing the given file.
        /// </summary>
        /// <param name="file">The file whose directory is deleted. A failure is only logged.</param>
        private static void DeleteFile([CanBeNull] string file)
        {
            // Nothing is deleted unless the file itself exists. Then its whole folder is removed
            // recursively, so the path must point into a folder that holds only temporary data.
            if (String.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            try
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// Shows a task dialog with an error icon and ok button.
        /// </summary>
        /// <param name="mainInstruction">The main instruction.</param>
        /// <param name="contentText">The content text.</param>
        internal static void ShowTaskDialog(string mainInstruction, string contentText)
        {
            var taskDialog = new Autodesk.Windows.TaskDialog
            {
                WindowTitle = ProductInfo.ClientProductName,
                MainInstruction = mainInstruction,
                ContentText = contentText,
                MainIcon = Autodesk.Windows.TaskDialogIcon.Error,
                CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Ok
            };

            // Shown modal over the AutoCAD main window; the call returns when the user closes it
            // with OK.
            taskDialog.Show(AutoCad.MainWindow.Handle);
        }

        /// <summary>
        /// Checks, if the project has multiple industry models (autonomous and geometric) and returns <c>true</c>.
        /// </summary>
        /// <param name="application">The current active topobase application.</param>
        /// <returns><c>true</c>, if the project has multiple industry models (autonomous and geometric), otherwise <c>false</c>.</returns>
        internal static bool HasProjectMultipleIndustryModels([NotNull] Application application)
        {
            if (null == application)
                throw new ArgumentNullException("application");

            // Returns true whenever the workspace document count is anything other than one, zero
            // included, while a null workspace or document list gives false. The error text is
            // pushed onto the shared error stack for the caller to show.
            if (null != application.Workspace &&
                null != application.Workspace.Documents &&
                1 != application.Workspace.Documents.Count)
            {
                ErrorStackWrapper.ErrorStack.Push(Resources.ExceptionCannotSwitchToEditSetOfflineModeWithMultipleIndustryModels);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks, if there are outstanding check-ins.
        /// </summary>
        /// <param name="sourceConnection">A source connection.</param>
        /// <param name="targetConnection">A target connection.</param>
        /// <param name="numberOfModifiedFeatures">The number of modified features.</param>
        /// <param name="errorMessage">An error message.</param>
        /// <returns><c>true</c> if there are modified features, otherwise <c>false</c>.</returns>
        internal static bool OutstandingCheckIns(
            [NotNull] TBConnection sourceConnection,
            [NotNull] TBConnection targetConnection,
            out int numberOfModifiedFeatures,
            out string errorMessage)
        {
            if (null == sourceConnection)
                throw new ArgumentNullException("sourceConnection");

            if (null == targetConnection)
                throw new ArgumentNullException("targetConnection");

            // Reset first, so every exit, including failures, leaves defined values.
            numberOfModifiedFeatures = 0;
            errorMessage = null;

            try
            {
                // An unreachable connection returns false and leaves errorMessage null; only
                // exceptions fill errorMessage.
                IConnection sourceConnectionFdo = GetFdoConnection(sourceConnection);
                if (null == sourceConnectionFdo)
                    return false;
                IConnection targetConnectionFdo = GetFdoConnection(targetConnection);
                if (null == targetConnectionFdo)
                    return false;

                using (var exchangeService = new SyncService())
                {
                    exchangeService.SourceProvider = SyncIMSourceProvider.CreateSyncProvider(sourceConnectionFdo);
                    exchangeService.TargetProvider = SyncIMTargetProvider.CreateSyncProvider(targetConnectionFdo);

                    ISyncFeatureReader modifiedFeaturesReader = exchangeService.ModifiedFeatures;

                    // Counts by reading the whole modified-features reader, so the cost grows with
                    // the number of changed features.
                    while (modifiedFeaturesReader.ReadNext())
                        ++numberOfModifiedFeatures;

                    return 0 < numberOfModifiedFeatures;
                }
            }
            catch (OSGeo.FDO.Common.Exception exception)
            {
                // Exceptions return false with the message set, so callers check errorMessage to
                // tell a failure from an unmodified target.
                log.Error("Validation for outstanding check-ins failed!", exception);
                errorMessage = exception.Message;
                return false;
            }
            catch (Exception exception)
            {
                log.Error("Validation for outstanding check-ins failed!", exception);
                errorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Gets a topobase connection for a given sqlite file.
        /// </summary>
        /// <param name="sqLiteFile">The sqlite file.</param>
        /// <param name="application">An application.</param>
        /// <returns>The created topobase connection.</returns>
        [CanBeNull]
        internal static TBConnection GetTbConnectionForSqliteFile([NotNull] string sqLiteFile, [NotNull] Application application)
        {
            // An empty path is rejected before any connection is created.
            if (String.IsNullOrEmpty(sqLiteFile))
                throw new ArgumentException("sqLiteFile");

            if (null == application)
                throw new ArgumentNullException("application");

            TBConnection tbConnection = null;

            try
            {
                // An SQLite identifier for the given file, opened through the local system
                // connection.
                var identifier = ConnectionIdentifier.Create<SQLite>();
                identifier.FileName = sqLiteFile;

                tbConnection = new TBConnection(identifier, false, LocalSysConnectionManager.Instance.LocalSysConnection);
                tbConnection.Open();
                // A connection that opens without error but is not open afterwards is disposed,
                // and null is returned.
                if (!tbConnection.IsOpen)
                {
                    tbConnection.Dispose();
                    return null;
                }
            }
            catch (Exception exception)
            {
                // Failures go to the application's exception handling or the generic dialog, and a
                // partly created connection is disposed.
                if (!exception.HandleException(application))
                    ExceptionDialog.Dialog.ShowExceptionDialog(exception, true, false);

                if (null != tbConnection)
                    tbConnection.Dispose();

                return null;
            }

            // The caller owns the returned open connection and must dispose it.
            return tbConnection;
        }

        /// <summary>
        /// Writes a message to the AutoCAD editor command line.
        /// </summary>
        /// <param name="message">The message.</param>
        internal static void WriteMessage(string message)
        {
            // Empty text or no active drawing writes nothing, and no newline is added here.
            if (String.IsNullOrEmpty(message))
                return;

            AutoCADDocument activeDocument = AutoCad.DocumentManager.MdiActiveDocument;
            if (null != activeDocument)
                activeDocument.Editor.WriteMessage(message);
        }

        /// <summary>
        /// Subscribes DrawingWillCloseHandler to the document manager's DocumentLockModeChanged
        /// event, first removing an earlier subscription when _deregistered shows one exists, so
        /// repeated calls keep a single subscription. A new delegate is built on each call; the
        /// removal still matches because delegates to the same static method compare equal.
        /// </summary>
        internal static void RegisterToGetNotifiedWhenDrawingCloses()
        {
            AutoCadDocument documentManager = AutoCad.DocumentManager;
            if (null == documentManager)
                return;

            Autodesk.AutoCAD.ApplicationServices.DocumentLockModeChangedEventHandler handler = DrawingWillCloseHandler;

            if (!_deregistered)
                documentManager.DocumentLockModeChanged -= handler;

            documentManager.DocumentLockModeChanged += handler;
            _deregistered = false;
        }

        /// <summary>
        /// Forwards to TopobaseLoader.ActiveDocument_BeginDocumentClose when the lock change comes
        /// from CLOSE, CLOSEALL or QUIT, in plain or underscore-prefixed form and in any letter
        /// case. It does so only when the sender is the document collection and the affected
        /// document is the active drawing; lock changes from other commands are ignored.
        /// </summary>
        internal static void DrawingWillCloseHandler(
            [CanBeNull] Object sender, [NotNull] Autodesk.AutoCAD.ApplicationServices.DocumentLockModeChangedEventArgs e)
        {
            if ((e.GlobalCommandName.ToUpper() == "CLOSE") || (e.GlobalCommandName.ToUpper() == "_CLOSE") ||
                (e.GlobalCommandName.ToUpper() == "CLOSEALL") || (e.GlobalCommandName.ToUpper() == "_CLOSEALL") ||
                (e.GlobalCommandName.ToUpper() == "QUIT") || (e.GlobalCommandName.ToUpper() == "_QUIT"))
            {
                AutoCadDocument document = sender as AutoCadDocument;
                if (null != document && document.MdiActiveDocument.Equals(e.Document))
                    TopobaseLoader.ActiveDocument_BeginDocumentClose(sender, e);
            }
        }

        /// <summary>
        /// Removes the handler if _deregistered shows it is attached, then marks it detached, so a
        /// second call changes nothing. Without a document manager the flag keeps its current
        /// value.
        /// </summary>
        internal static void DeregisterFromDrawingCloseEvent()
        {
            AutoCadDocument documentManager = AutoCad.DocumentManager;
            if (null == documentManager)
                return;

            Autodesk.AutoCAD.ApplicationServices.DocumentLockModeChangedEventHandler handler = DrawingWillCloseHandler;

            if (!_deregistered)
                documentManager.DocumentLockModeChanged -= handler;

            _deregistered = true;
        }

        /// <summary>
        /// Change the coordinate system in the embedded sqlite file
        /// </summary>
        /// <param name="embeddedSqliteConnection">Database connect string</param>
        /// <param name="newCS">The new ICsDescription</param>
        /// <param name="job">The background job for the status form.</param>
        /// <returns>true operation successfully</returns>
        internal static bool UpdateSQLiteCoordinateSystem(Autodesk.Map.IM.Data.TBConnection embeddedSqliteConnection, ICsDescription newCS, BackgroundJob<object> job)
        {
            // Null inputs return false. A description without a code returns true without changing
            // anything.
            if (null == newCS || null == embeddedSqliteConnection) return false;
            string code = newCS.GetCoordinateSystemCode();
            if (string.IsNullOrEmpty(code))
                return true;
            TopobaseLoader.CoordinateSystemWrapper newCSWrapper = new TopobaseLoader.CoordinateSystemWrapper(newCS);
            UnitDefinition unitDefinition = null;
            using (CoordinateSystem.API.ICoordinateSystems coordinateSystems = new CoordinateSystemFactory().CoordinateSystems())
            {
                using (CoordinateSystem.API.ICoordinateSystem coordinateSystem = coordinateSystems.CreateFromCode(code))
                {
                    if (null != coordinateSystem)
                    {
                        // The EPSG id replaces the wrapper's id when the coordinate system reports
                        // one; otherwise the wrapper keeps its own id.
                        newCSWrapper.Id = coordinateSystem.EpsgID ?? newCSWrapper.Id;

                        // A unit definition is passed on only for cartesian systems whose unit is
                        // a length unit; otherwise null goes to the status form.
                        if (coordinateSystem.IsCartesian)
                        {
                            MeasuringUnit measuringUnit = coordinateSystem.Unit;
                            if (MeasuringUnit.NoUnits != measuringUnit)
                            {
                                var unitDef = UnitDefinitions.UnitDef(measuringUnit);
                                if (MeasuringUnitType.Length == unitDef.UnitType)
                                    unitDefinition = unitDef;
                            }
                        }
                    }
                }
            }

            try
            {
                // The new system is set on the connection before the status form runs with the
                // given job.
                embeddedSqliteConnection.DefaultCoordinateSystem = newCSWrapper;

                var statusForm = StatusForm<object>.CreateContinuousForm(job);
                // The list starts empty and is handed to the form together with the connection,
                // the wrapper and the unit definition.
                IList<FeatureClass> toBeIndexedFeatureClasses = new List<FeatureClass>();
                statusForm.SetParameters(embeddedSqliteConnection, newCSWrapper, unitDefinition, toBeIndexedFeatureClasses);
                var dialogResult = statusForm.ShowDialog();
                // Any dialog result other than OK, cancel included, is reported as false.
                if (dialogResult != DialogResult.OK)
                {
                    return false;
                }
            }
            catch (IndustryModelException industryModelException)
            {
                // An IndustryModelException is shown with its message as expandable text and
                // returns false; other exception types propagate.
                new Autodesk.Windows.TaskDialog
                    {
                        WindowTitle = ProductInfo.ClientProductName,
                        MainInstruction = Resources.FailedToUpdateDbCs,
                        ExpandedText = industryModelException.Message,
                        MainIcon = Autodesk.Windows.TaskDialogIcon.Error,
                        CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Ok
                    }.Show(AutoCad.MainWindow.Handle);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registers for the displayed layer refresh event if needed.
        /// </summary>
        /// <param name="uudmDocument">UUDM document.</param>
        internal static void RegisterRefreshLayerEvents([CanBeNull] IDMDocument uudmDocument)
        {
            // Nothing is registered for a null document or one without a GwsInterface.
            // DeregisterRefreshLayerEvents uses the same checks, so the two stay paired.
            if (null == uudmDocument || null == uudmDocument.GwsInterface)
                return;

            #region display refresh layer events registering

            // Each += adds another subscription, so calling this twice without deregistering makes
            // every handler run twice.
            uudmDocument.GwsInterface.LayerSourceRefresh += TopobaseLoader.gwsInterface_LayerSourceRefresh;

            IGraphicsGenerator graphicsGenerator;
            if (null != uudmDocument.Application && uudmDocument.Application is EmbeddedApplication)
            {
                graphicsGenerator = uudmDocument.Application.Services.GetService<IGraphicsGenerator>();
                if (null != graphicsGenerator)
                {
                    // The same Generating and Generated handlers serve both full generation and
                    // feature regeneration.
                    graphicsGenerator.Generating += TopobaseLoader.embeddedApplicationGraphicsGenerator_Generating;
                    graphicsGenerator.Generated += TopobaseLoader.embeddedApplicationGraphicsGenerator_Generated;
                    graphicsGenerator.FeaturesRegenerating += TopobaseLoader.embeddedApplicationGraphicsGenerator_Generating;
                    graphicsGenerator.FeaturesRegenerated += TopobaseLoader.embeddedApplicationGraphicsGenerator_Generated;
                }
            }

            // Display settings events come from the enterprise application, not from the
            // document's own application. Without an enterprise application, only the handlers
            // above are added.
            Application enterpriseApplication = TopobaseLoader.DocumentManager.EnterpriseApplication;
            if (null == enterpriseApplication)
                return;

            var settingsService = enterpriseApplication.Services.GetService<global::Autodesk.Map.IM.Display.Settings.ISettings>();
            if (null != settingsService)
            {
                settingsService.GraphicsGenerating += TopobaseLoader.displayModelSettings_GraphicsGenerating;
                settingsService.GraphicsGenerated += TopobaseLoader.displayModelSettings_GraphicsGenerated;
            }

            #endregion display refresh layer events registering
        }

        /// <summary>
        /// Deregister from the displayed layer refresh event if needed.
        /// </summary>
        /// <param name="uudmDocument">UUDM document.</param>
        internal static void DeregisterRefreshLayerEvents([CanBeNull] IDMDocument uudmDocument)
        {
            // Mirrors RegisterRefreshLayerEvents, removing exactly the handlers it adds under the
            // same conditions.
            if (null == uudmDocument || null == uudmDocument.GwsInterface)
                return;

            #region display refresh layer events deregistering

            uudmDocument.GwsInterface.LayerSourceRefresh -= TopobaseLoader.gwsInterface_LayerSourceRefresh;

            IGraphicsGenerator graphicsGenerator;
            if (null != uudmDocument.Application && uudmDocument.Application is EmbeddedApplication)
            {
                graphicsGenerator = uudmDocument.Application.Services.GetService<IGraphicsGenerator>();
                if (null != graphicsGenerator)
                {
                    graphicsGenerator.Generating -= TopobaseLoader.embeddedApplicationGraphicsGenerator_Generating;
                    graphicsGenerator.Generated -= TopobaseLoader.embeddedApplicationGraphicsGenerator_Generated;
                    graphicsGenerator.FeaturesRegenerating -= TopobaseLoader.embeddedApplicationGraphicsGenerator_Generating;
                    graphicsGenerator.FeaturesRegenerated -= TopobaseLoader.embeddedApplicationGraphicsGenerator_Generated;
                }
            }

            Application enterpriseApplication = TopobaseLoader.DocumentManager.EnterpriseApplication;
            if (null == enterpriseApplication)
                return;

            var settingsService = enterpriseApplication.Services.GetService<global::Autodesk.Map.IM.Display.Settings.ISettings>();
            if (null != settingsService)
            {
                settingsService.GraphicsGenerating -= TopobaseLoader.displayModelSettings_GraphicsGenerating;
                settingsService.GraphicsGenerated -= TopobaseLoader.displayModelSettings_GraphicsGenerated;
            }

            #endregion display refresh layer events deregistering
        }

        /// <summary>
        /// Checks if all display model map layers are empty.
        /// </summary>
        /// <param name="application">The current application state.</param>
        /// <returns><c>true</c> if all display model map layers are empty, otherwise <c>false</c>.</returns>
        internal static bool AllDisplayModelMapLayersAreEmpty([CanBeNull] Application application)
        {
            // Without an application or an active drawing database, the answer is false rather
            // than empty.
            if (null == application)
                return false;

            AutoCADDocument document = AutoCad.DocumentManager.MdiActiveDocument;
            if (null == document || null == document.Database)
                return false;

            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (null == graphicsGenerator)
                throw new InvalidOperationException("The Application IGraphicsGenerator must be registered.");

            // No model, or no maps, counts as all layers empty.
            if (null == graphicsGenerator.DisplayModel || null == graphicsGenerator.DisplayModel.Maps)
                return true;

            try
            {
                using (var gwsInterface = new GwsInterface(document.Database))
                {
                    var displayModelMapLayers = graphicsGenerator.DisplayModel.Maps.SelectMany(displayModelMap => displayModelMap.Layers);

                    // Stops at the first layer the drawing reports as not empty.
                    if (displayModelMapLayers.Any(displayModelMapLayer => !gwsInterface.IsLayerEmpty(displayModelMapLayer.MapLayerResourceId)))
                        return false;
                }
            }
            catch (Exception exception)
            {
                // A failure while checking is logged and treated as not empty.
                log.Error("The validation if all display model map layers are empty has failed!", exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies pending structure updates to an embedded SQLite connection. The connection must
        /// not be in enterprise mode and the application must be an EnterpriseApplication,
        /// otherwise an ArgumentException is thrown. When updates are open, the user sees a warning
        /// with only an OK button, then the updates run silently; update errors are logged and not
        /// rethrown.
        /// </summary>
        internal static void UpdateStructureOfEmbeddedSqliteFile([NotNull] TBConnection connection, [NotNull] Application application)
        {
            if (null == connection)
                throw new ArgumentNullException("connection");

            if (null == application)
                throw new ArgumentNullException("application");

            if (connection.Identifier.EnterpriseMode)
                throw new ArgumentException("The passed TBConnection is in enterprise mode!");

            if (!(application is EnterpriseApplication))
                throw new ArgumentException("The passed Application is not of type EnterpriseApplication!");

            try
            {
                using (UpdatePlugInHandler updatePlugInHandler = new UpdatePlugInHandler(connection, null))
                {
                    if (updatePlugInHandler.HasOpenUpdates)
                    {
                        string contentText;
                        // The content text depends on whether the workspace has an edit set
                        // drawing template. Without one, the client and admin product names are
                        // inserted into the manual-update text.
                        if (null != application.Workspace && application.Workspace.EditSetDrawingTemplate != null)
                            contentText = String.Format(Resources.SqliteFileHasOpenUpdatesContentText, Resources.SqliteFileHasOpenUpdatesContentTextHint);
                        else
                            contentText = String.Format(Resources.SqliteFileHasOpenUpdatesContentTextManually, ProductInfo.ClientProductName, ProductInfo.AdminProductName, Resources.SqliteFileHasOpenUpdatesContentTextHint);

                        var taskDialog = new Autodesk.Windows.TaskDialog
                        {
                            AllowDialogCancellation = false,
                            WindowTitle = ProductInfo.ClientProductName,
                            MainInstruction = Resources.SqliteFileHasOpenUpdatesMainInstruction,
                            ContentText = contentText,
                            CommonButtons = Autodesk.Windows.TaskDialogCommonButtons.Ok,
                            MainIcon = Autodesk.Windows.TaskDialogIcon.Warning
                        };

                        taskDialog.Show(AutoCad.MainWindow.Handle);

                        // The update runs once the dialog has closed, since its only button is OK.
                        updatePlugInHandler.PerformUpdateSilently();
                    }
                }
            }
            catch (Exception exception)
            {
                log.Error("There is an error occured while updating structure of embedded SQLite file.", exception);
            }
        }
        #endregion Methods
    }
}
