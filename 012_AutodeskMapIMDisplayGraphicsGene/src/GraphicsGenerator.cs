/*
 * Draws the maps of a display model into CAD drawings, reads maps from open drawings back into a
 * new display model, and forwards feature regeneration, highlighting, job selection and refresh to
 * a helper that holds a reference to this generator. Drawing runs in a fixed order: the document
 * manager places one document per map, then each document is activated, locked and drawn by a
 * MapGraphicsGenerator that is given this generator's flags. Import goes the other way: each
 * drawing that has a current map gets an empty display model map, which is filled from the drawing
 * and synchronized. The display model, the flags and the events are state shared with those
 * helpers. RegisterRequiredServices puts the document manager into the application's services, and
 * Dispose takes it out again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Services;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcadDocument = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// The graphics generator service of an application: it owns the document manager (registered beside it as a
    /// service), the operations on the drawn features and the display model synchronization.
    /// </summary>
    public class GraphicsGenerator : IGraphicsGenerator
    {
        /// <summary>
        /// Kept as the concrete type so that CurrentMdiClientWindowRectangle and Dispose can be
        /// reached; the same object is exposed as DocumentManager and registered as a service.
        /// </summary>
        private readonly DocumentManager documentManager;
        /// <summary>
        /// All regenerate, highlight, SetJob and RefreshGraphics calls are passed to this object
        /// unchanged.
        /// </summary>
        private readonly GraphicsGeneratorOperations operations;
        private IDisplayModel displayModel;
        /// <summary>
        /// Stays null until DisplayModelRepository is first read.
        /// </summary>
        private IDisplayModelRepository displayModelRepository;

        public GraphicsGenerator(Forms.Application application)
        {
            // Checked before anything is built, because the document manager is made from the
            // application.
            if (ReferenceEquals(null, application))
            {
                throw new ArgumentNullException("application");
            }

            Application = application;
            documentManager = new DocumentManager(application);
            operations = new GraphicsGeneratorOperations(this);
            DisplayModelSynchronization = new DisplayModelSynchronization();
            // Progress bar and zoom start on; DrawToRemoveExistingLayers and AutoLoadLayersOnly
            // start false, and DocumentEditMode starts null.
            ShowProgressBar = true;
            ZoomAfterDraw = true;
        }

        public Forms.Application Application { get; }

        /// <summary>The workspace of the application, whose documents hold the feature classes that layers draw.</summary>
        public Workspace Workspace => Application.Workspace;

        internal DisplayModelSynchronization DisplayModelSynchronization { get; }

        public IDisplayModel DisplayModel
        {
            get { return displayModel; }
            set
            {
                // Assigning the same instance again changes nothing. For example, after A and then
                // B are set, PreviousDisplayModel is A; setting B a second time leaves it A and
                // fires no event.
                if (ReferenceEquals(displayModel, value))
                {
                    return;
                }
                PreviousDisplayModel = displayModel;
                displayModel = value;
                // The event carries the new model; a handler that needs the old one reads
                // PreviousDisplayModel, which is already updated at this point.
                DisplayModelChanged?.Invoke(this, new GraphicsGeneratorEventArgs(value));
            }
        }

        public IDisplayModel PreviousDisplayModel { get; private set; }

        /// <summary>The display settings service of the application.</summary>
        public ISettings Settings
        {
            get
            {
                // The service is looked up on every read and never cached. If it is missing,
                // Draw(), Import and the first read of DisplayModelRepository all throw this
                // InvalidOperationException.
                ISettings settings = Application.Services.GetService<ISettings>();
                if (ReferenceEquals(null, settings))
                {
                    throw new InvalidOperationException("Display settings are not registered.");
                }
                return settings;
            }
        }

        /// <summary>The repository in the settings' folder, made when first asked for.</summary>
        public IDisplayModelRepository DisplayModelRepository
        {
            // Built from the settings on the first read and then reused, so a settings service
            // registered later is not picked up.
            get { return displayModelRepository ?? (displayModelRepository = DisplayModelsRepositoryFactory.Create(Settings)); }
        }

        public IDocumentManager DocumentManager => documentManager;

        public bool ShowProgressBar { get; set; }

        public bool ZoomAfterDraw { get; set; }

        public bool DrawToRemoveExistingLayers { get; set; }

        public bool AutoLoadLayersOnly { get; set; }

        public int? DocumentEditMode { get; set; }

        public Func<AcadDocument, bool> DocumentBelongsToApplication { get; set; }

        public event EventHandler<GraphicsGeneratorEventArgs> DisplayModelChanged;

        public event EventHandler<GraphicsGeneratorEventArgs> Generating;

        public event EventHandler<GraphicsGeneratorEventArgs> Generated;

        public event EventHandler<GraphicsGeneratorMapEventArgs> MapGenerating;

        public event EventHandler<GraphicsGeneratorMapEventArgs> MapGenerated;

        public event EventHandler<GraphicsGeneratorLayerEventArgs> LayerGenerating;

        public event EventHandler<GraphicsGeneratorLayerEventArgs> LayerGenerated;

        public event EventHandler<GraphicsGeneratorEventArgs> FeaturesRegenerating;

        public event EventHandler<GraphicsGeneratorEventArgs> FeaturesRegenerated;

        public ICollection<IDocument> Draw()
        {
            return Draw(Settings.DrawingOptions);
        }

        /// <summary>
        /// Places a drawing for each map of the display model (reusing or closing the open ones as the options say) and
        /// draws each map into its drawing.
        /// </summary>
        public ICollection<IDocument> Draw(DrawingOptionsTypes drawingOptions)
        {
            // Checked before the stopwatch starts and before any event fires, so a missing model
            // leaves no trace.
            if (DisplayModel == null)
            {
                throw new GraphicsGenerationException(Resources.ExceptionDisplayModel);
            }

            // Started before Generating fires, so the reported time includes the handlers, the
            // document setup and every map.
            var stopWatch = new ReportStopWatch(Settings, DocumentManager);
            // A local copy, so that the events and the timing message name the model that was
            // drawn even if a handler assigns DisplayModel during the run.
            IDisplayModel drawnDisplayModel = DisplayModel;
            Generating?.Invoke(this, new GraphicsGeneratorEventArgs(drawnDisplayModel));
            IList<IDocument> documents;
            // Both objects are disposed when this block is left, even when drawing a map throws.
            using (new NavbarVisibilitySetter())
            using (new GeomarkerVisibilitySetter())
            {
                documents = DocumentManager.InitializeDocuments(drawnDisplayModel, drawingOptions);
                foreach (IDocument document in documents)
                {
                    // Every document returned is assumed to be an IMapDocument; any other type
                    // throws InvalidCastException. If one map fails, the later maps are not drawn,
                    // the stopwatch is not stopped and Generated is not fired.
                    DrawMapDocument((IMapDocument)document);
                }
            }

            stopWatch.Stop(string.Format(Resources.TimingGraphicsGeneratedIn, drawnDisplayModel.Definition.Name));
            Generated?.Invoke(this, new GraphicsGeneratorEventArgs(drawnDisplayModel));
            return documents;
        }

        public void DrawMapToDwg(IDisplayModelMap displayModelMap, AcadDocument document)
        {
            if (displayModelMap == null)
            {
                throw new ArgumentNullException("displayModelMap");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // The document is added to the manager before it is drawn, so it stays tracked even if
            // drawing it throws.
            IDocument mapDocument = DocumentFactory.CreateForExistingAutoCADDocument(
                this, document, displayModelMap, documentManager.CurrentMdiClientWindowRectangle, DocumentManager.Workspace, false);
            DocumentManager.AddDocument(mapDocument);
            DrawMapDocument((IMapDocument)mapDocument);
        }

        public MultiHashMap<IDisplayModelMap, string, List<string>> DrawMapsToDwg(ICollection<IDisplayModelMap> displayModelMaps, AcadDocument document, bool startDrawingInCurrentMap)
        {
            // Each key collects a list of names. A display model map that appears twice in the
            // input ends up with both of the drawing's map names.
            var drawnMaps = new MultiHashMap<IDisplayModelMap, string, List<string>>(ContainerManipulators.CollectingListManipulator<string>.Instance);
            AcMapMapManagementService mapService = AcMapMapManagementService.GetInstance(document.Database);
            bool first = true;
            foreach (IDisplayModelMap displayModelMap in displayModelMaps)
            {
                // Every map but a first one drawn into the current map gets a new map of the drawing.
                if (!(first && startDrawingInCurrentMap))
                {
                    // With three maps and startDrawingInCurrentMap true, the first map goes into
                    // the current map and two new maps are created; with false, three maps are
                    // created.
                    mapService.CreateMap(displayModelMap.Definition.Name);
                }
                first = false;
                DrawMapToDwg(displayModelMap, document);
                // The name recorded is whatever map of the drawing is current after the draw.
                drawnMaps.PutValue(displayModelMap, mapService.CurrentMap.Name);
            }
            return drawnMaps;
        }

        public IDisplayModel Import(bool allDocuments)
        {
            // With no active drawing, the method returns at once: nothing is imported and the
            // document manager is not touched.
            AcadDocument activeDocument = AcadApplication.DocumentManager.MdiActiveDocument;
            if (activeDocument == null)
            {
                return null;
            }

            var drawings = new List<AcadDocument>();
            if (allDocuments)
            {
                foreach (AcadDocument document in AcadApplication.DocumentManager)
                {
                    // A null predicate counts every open drawing as belonging to the application.
                    if (DocumentBelongsToApplication == null || DocumentBelongsToApplication(document))
                    {
                        drawings.Add(document);
                    }
                }
            }
            else
            {
                drawings.Add(activeDocument);
            }

            IDisplayModel importedDisplayModel = DisplayModelFactory.Create(Settings);
            // The name is taken from the active drawing's user data and falls back to its file
            // name, so "Roads.dwg" gives "Roads".
            importedDisplayModel.Definition.Name = (activeDocument.UserData["DisplayModelName"] as string) ?? Path.GetFileNameWithoutExtension(activeDocument.Name);
            // Each drawing is made active in turn inside this block, and the backup object is
            // disposed even if reading a drawing throws.
            using (new DocumentActivationBackup())
            {
                foreach (AcadDocument drawing in drawings)
                {
                    AcadApplication.DocumentManager.MdiActiveDocument = drawing;
                    // A drawing that has no current map is skipped and adds no display model map.
                    if (CurrentMap.Get(drawing) == null)
                    {
                        continue;
                    }
                    string mapName = (drawing.UserData["DisplayModelMapName"] as string) ?? Path.GetFileNameWithoutExtension(drawing.Name);
                    // The empty map is added to the model first; the Import call below fills it
                    // from the drawing.
                    IDisplayModelMap displayModelMap = importedDisplayModel.AddEmptyMap(mapName);
                    IDocument mapDocument = DocumentFactory.CreateForExistingAutoCADDocument(
                        this, drawing, displayModelMap, documentManager.CurrentMdiClientWindowRectangle, DocumentManager.Workspace, true);
                    using (var mapGraphicsGenerator = new MapGraphicsGenerator(this, (IMapDocument)mapDocument))
                    {
                        mapGraphicsGenerator.Import();
                    }
                    // Synchronization runs after the map is filled and before the document is
                    // handed to the manager.
                    DisplayModelSynchronization.SynchronizeDisplayModelMap(DocumentManager, displayModelMap, drawing.Name);
                    DocumentManager.AddDocument(mapDocument);
                }
            }

            // When no drawing had a map, the method returns null and model-wide synchronization is
            // not run.
            if (importedDisplayModel.Maps.Count == 0)
            {
                return null;
            }
            DisplayModelSynchronization.SynchronizeDisplayModel(importedDisplayModel);
            return importedDisplayModel;
        }

        public IDisplayModel ImportAndSynchronize(IDisplayModel exampleDisplayModel, bool allDocuments)
        {
            // Setup comes before the import and TearDown sits in the finally block, so it runs
            // whether Import throws, returns null or returns a model.
            DisplayModelSynchronization.Setup(exampleDisplayModel);
            try
            {
                return Import(allDocuments);
            }
            finally
            {
                DisplayModelSynchronization.TearDown();
            }
        }

        /// <summary>Opens a new drawing from the host's default template; it becomes the active drawing.</summary>
        public AcadDocument GetTemplateAcadDocument()
        {
            // An empty template name makes the host open its default template.
            return AcadApplication.DocumentManager.Add(string.Empty);
        }

        public bool DetachDisplayModelDocuments(IDisplayModel displayModel)
        {
            return DocumentManager.DetachDisplayModelDocuments(displayModel);
        }

        public IDisposable TemporarilyDrawToRemoveExistingLayers(bool prepareRedraw = true)
        {
            return new TemporarilyDrawToRemoveExistingLayersObject(this, prepareRedraw);
        }

        public void RegenerateFeatures(FeatureClass featureClass, ICollection<long> fids, bool regenDrawing, IGwsReport report)
        {
            // The events carry whatever DisplayModel is current. If the operation throws,
            // FeaturesRegenerated is not fired.
            FeaturesRegenerating?.Invoke(this, new GraphicsGeneratorEventArgs(DisplayModel));
            operations.RegenerateFeatures(featureClass, fids, regenDrawing, report);
            FeaturesRegenerated?.Invoke(this, new GraphicsGeneratorEventArgs(DisplayModel));
        }

        public void RegenerateFeatures(IDictionary<FeatureClass, ICollection<long>> features, bool regenDrawing, IGwsReport report)
        {
            // Same ordering as the single-class overload: FeaturesRegenerated fires only if the
            // operation returns normally.
            FeaturesRegenerating?.Invoke(this, new GraphicsGeneratorEventArgs(DisplayModel));
            operations.RegenerateFeatures(features, regenDrawing, report);
            FeaturesRegenerated?.Invoke(this, new GraphicsGeneratorEventArgs(DisplayModel));
        }

        public void RegenerateModel() => operations.RegenerateModel();

        public void SetJob(TBConnection connection) => operations.SetJob(connection);

        public void RefreshGraphics() => operations.RefreshGraphics();

        public void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids) => operations.HighlightFeatures(featureClass, fids);

        public void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids, out BoundingCube bounds) => operations.HighlightFeatures(featureClass, fids, out bounds);

        public void HighlightFeatures(TBConnection connection, ICollection<long> fids) => operations.HighlightFeatures(connection, fids);

        public void HighlightFeatures(TBConnection connection, ICollection<long> fids, out BoundingCube bounds) => operations.HighlightFeatures(connection, fids, out bounds);

        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids) => operations.HighlightFeatures(connection, featureClassName, fids);

        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, out BoundingCube bounds) => operations.HighlightFeatures(connection, featureClassName, fids, out bounds);

        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report) => operations.HighlightFeatures(connection, featureClassName, fids, report);

        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report, out BoundingCube bounds) => operations.HighlightFeatures(connection, featureClassName, fids, report, out bounds);

        public void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report) => operations.HighlightFeatures(features, report);

        public void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report, out BoundingCube bounds) => operations.HighlightFeatures(features, report, out bounds);

        public void UnHighlightFeatures(FeatureClass featureClass, ICollection<long> fids) => operations.UnHighlightFeatures(featureClass, fids);

        public void UnHighlightFeatures(TBConnection connection, ICollection<long> fids) => operations.UnHighlightFeatures(connection, fids);

        public void UnAllHighlightFeatures(TBConnection connection) => operations.UnAllHighlightFeatures(connection);

        internal void FireMapGenerating(IDisplayModelMap displayModelMap)
        {
            MapGenerating?.Invoke(this, new GraphicsGeneratorMapEventArgs(displayModelMap));
        }

        internal void FireMapGenerated(IDisplayModelMap displayModelMap)
        {
            MapGenerated?.Invoke(this, new GraphicsGeneratorMapEventArgs(displayModelMap));
        }

        internal void FireLayerGenerating(IDisplayModelMapLayer layer)
        {
            LayerGenerating?.Invoke(this, new GraphicsGeneratorLayerEventArgs(layer));
        }

        internal void FireLayerGenerated(IDisplayModelMapLayer layer)
        {
            LayerGenerated?.Invoke(this, new GraphicsGeneratorLayerEventArgs(layer));
        }

        /// <summary>Any other graphics generator stands in for this one.</summary>
        public bool IsCompatible(IService service)
        {
            // Any IGraphicsGenerator, including another instance of this class, counts as
            // compatible.
            return service is IGraphicsGenerator;
        }

        /// <summary>Registers the document manager beside the generator.</summary>
        public void RegisterRequiredServices()
        {
            // Only the document manager is registered here; the generator itself is not registered
            // by this method.
            Application.Services.RegisterService(documentManager, true, true);
        }

        public void Dispose()
        {
            // Deregistered before it is disposed, so a service lookup cannot hand out a disposed
            // manager. The dropped-layer file manager kept for this generator is disposed last.
            Application.Services.DeregisterService(documentManager);
            documentManager.Dispose();
            DroppedLayerFileManager.GetInstanceFor(this).Dispose();
        }

        /// <summary>Activates the document's drawing and draws its map into it.</summary>
        private void DrawMapDocument(IMapDocument mapDocument)
        {
            // Drawing cannot go ahead without an active drawing, so a failed activation throws
            // before any lock is taken.
            if (!mapDocument.Activate())
            {
                throw new GraphicsGenerationException(Resources.ExceptionCouldNotActivateDocument);
            }

            // The drawing stays locked for the whole draw. The generator is disposed before the
            // lock is released, and both are released even if Draw throws.
            using (mapDocument.AutoCadDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            using (var mapGraphicsGenerator = new MapGraphicsGenerator(this, mapDocument))
            {
                // The flags are read at this moment, so changing them between maps affects only
                // the maps that are drawn afterwards.
                mapGraphicsGenerator.Draw(DrawToRemoveExistingLayers, ZoomAfterDraw, DocumentEditMode);
            }
        }
    }
}
