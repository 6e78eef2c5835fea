using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.Platform;
using Autodesk.IDM.Embedded;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.JobManager;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Loader.EditSetOfflineEditing;
using Autodesk.Map.IM.Loader.Enterprise;
using Autodesk.Map.IM.Loader.Initialization;
using Autodesk.Map.IM.Services;
using log4net;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Application = Autodesk.Map.IM.Forms.Application;
using DocumentCollection = Autodesk.AutoCAD.ApplicationServices.DocumentCollection;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using SQLite = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite;

namespace Autodesk.Map.IM.Loader
{
    /// <summary>
    /// The framework's start in the CAD host: the registry service, the GIS and feature service glue, and the
    /// document manager that ties each drawing holding databases to its own embedded application.
    /// </summary>
    public static class TopobaseLoader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TopobaseLoader));
        private static RegistryService registryService;

        /// <summary>Graphics generations running now; data changes meanwhile refresh the screen once at their end.</summary>
        private static int graphicsGenerating;

        private static bool refreshPending;

        /// <summary>Drawings opened and not yet made current: their databases load when they first are (the map calls work on the current drawing).</summary>
        private static readonly HashSet<Document> drawingsToLoad = new HashSet<Document>();

        /// <summary>
        /// Ties drawings to their applications; null before <see cref="Initialize"/> and after <see cref="Quit"/>.
        /// </summary>
        public static EnterpriseDocumentManager DocumentManager { get; private set; }

        /// <summary>
        /// Starts the framework in the host: registers the registry service (the active service registry follows the
        /// active application) and the command line's default adapter, sets up the glue, creates the document manager
        /// and loads the databases of the drawings open now and opened later.
        /// </summary>
        public static void Initialize()
        {
            registryService = new RegistryService();
            ServiceRegistry.GlobalServices.RegisterService(registryService);
            if (ReferenceEquals(null, ServiceRegistry.GlobalServices.GetService<ICommandAdapter>()))
            {
                ServiceRegistry.GlobalServices.RegisterService(new DefaultCommandAdapter());
            }
            GwsIntegration.Setup();
            FeatureServiceIntegration.Setup();

            DocumentManager = new EnterpriseDocumentManager();
            DocumentCollection drawings = AcadApplication.DocumentManager;
            drawings.DocumentCreated += DrawingCreated;
            drawings.DocumentToBeDestroyed += DrawingToBeDestroyed;
            drawings.DocumentActivated += DrawingActivated;
            foreach (Document drawing in drawings)
            {
                if (drawing == drawings.MdiActiveDocument)
                {
                    LoadDrawing(drawing);
                }
                else
                {
                    drawingsToLoad.Add(drawing);
                }
            }
        }

        /// <summary>
        /// Ends the framework in the host: closes the drawings' applications, releases the document manager and the
        /// registry service, and removes the folder the embedded databases were unpacked to.
        /// </summary>
        public static void Quit()
        {
            if (ReferenceEquals(null, DocumentManager))
            {
                return;
            }
            DocumentCollection drawings = AcadApplication.DocumentManager;
            drawings.DocumentCreated -= DrawingCreated;
            drawings.DocumentToBeDestroyed -= DrawingToBeDestroyed;
            drawings.DocumentActivated -= DrawingActivated;
            drawingsToLoad.Clear();
            foreach (IDMDocument document in DocumentManager.ManagedDocuments)
            {
                CloseDrawing(document.AutoCADDocument);
            }
            MapDbDisconnect();
            DocumentManager.Dispose();
            DocumentManager = null;
            ServiceRegistry.GlobalServices.DeregisterService(registryService);
            registryService.Dispose();
            EmbeddedConstants.TryDeleteSessionTempPath();
        }

        /// <summary>
        /// The MAPDBCONNECT command: connects the active drawing to the enterprise application, asking for its workspace
        /// database.
        /// </summary>
        [CommandMethod(Constants.MAPDBCONNECTCOMMAND)]
        public static void MapDbConnect()
        {
            MapDbConnectInternal(false);
        }

        /// <summary>
        /// The MAPDBDISCONNECT command: closes the enterprise application; its drawings are released.
        /// </summary>
        [CommandMethod(Constants.MAPDBDISCONNECTCOMMAND)]
        public static void MapDbDisconnect()
        {
            EnterpriseApplication application = DocumentManager.EnterpriseApplication as EnterpriseApplication;
            if (!ReferenceEquals(null, application))
            {
                application.Dispose();
            }
        }

        /// <summary>
        /// Connects the active drawing to the enterprise application and makes it the active one. The application is
        /// started when there is none, on the workspace database of the settings; unless <paramref name="silent"/>, the
        /// user may name another database first.
        /// </summary>
        internal static void MapDbConnectInternal(bool silent)
        {
            Document drawing = AcadApplication.DocumentManager.MdiActiveDocument;
            EnterpriseApplication application = DocumentManager.EnterpriseApplication as EnterpriseApplication;
            if (ReferenceEquals(null, application))
            {
                string file = StartSettings.DatabaseFile;
                if (!silent && !ReferenceEquals(null, drawing))
                {
                    PromptResult answer = drawing.Editor.GetString("Workspace database <" + file + ">:");
                    if (answer.Status != PromptStatus.OK)
                    {
                        return;
                    }
                    file = string.IsNullOrEmpty(answer.StringResult) ? file : answer.StringResult;
                }
                if (string.IsNullOrEmpty(file))
                {
                    throw new InvalidOperationException("No workspace database is named.");
                }
                // The database named is the default of the next connection, the silent one of IMWORKONLINE too.
                file = StartSettings.DatabaseFile = StartSettings.ResolvePath(file);
                string name = Path.GetFileNameWithoutExtension(file);
                application = new EnterpriseApplication();
                application.OpenWorkspace(name);
                if (!application.Connection.Documents.Contains(name))
                {
                    application.Connection.Documents.Add(name, new SQLite { FileName = file });
                }
                application.Documents.CheckIn(name);
                Forms.Document opened = application.Documents.Open(name);
                GwsDataConnect.ConnectFeatureSource(opened.Connection, true);
                SelectJob(silent ? null : drawing, opened);
            }
            application.Activate();
            if (!ReferenceEquals(null, drawing) && !DocumentManager.Contains(drawing))
            {
                DocumentManager.AddEnterpriseDocument(application, drawing);
            }
        }

        /// <summary>
        /// Ties a drawing that holds databases to a new embedded application and loads its databases; a drawing whose
        /// databases do not load leaves no application behind.
        /// </summary>
        private static void LoadDrawing(Document drawing)
        {
            if (DocumentManager.Contains(drawing) || !IDMDocumentManager.IsIDMDocument(drawing))
            {
                return;
            }
            EmbeddedApplication application = new EmbeddedApplication(drawing.Name, false);
            IDMDocument document;
            try
            {
                application.OpenIDMWorkspace();
                using (IDMProgressMeter meter = new IDMProgressMeter(drawing.Window.Text))
                {
                    document = DocumentManager.LoadDocument(application, drawing, meter);
                }
            }
            catch
            {
                application.Dispose();
                throw;
            }
            if (ReferenceEquals(null, document))
            {
                application.Dispose();
                return;
            }
            foreach (IM.Data.Sys.Document database in document.Documents)
            {
                SelectJob(drawing, database.TBConnection.GetDocument());
            }
        }

        /// <summary>
        /// Selects the job the document's data is edited in, as the login does: asked on the drawing's command line (the
        /// default is taken without a drawing), by default the job last selected for the document, else the first job
        /// not in a final state. A database without jobs has none to select.
        /// </summary>
        private static void SelectJob(Document drawing, Forms.Document document)
        {
            TBConnection connection = document.Connection;
            if (!connection.SupportsJobs || !connection.IsJobEnabled)
            {
                return;
            }
            Job job = connection.Jobs[JobSettings.GetLastSelectedJobId(document)] ?? connection.Jobs.GetJobsNotInFinalState().FirstOrDefault();
            if (!ReferenceEquals(null, drawing))
            {
                var options = new PromptKeywordOptions("Job of " + document.Name + " (" + string.Join(", ", connection.Jobs.Select(j => j.ID + " " + j.Name)) + ")" + (ReferenceEquals(null, job) ? ":" : " <" + job.ID + ">:"));
                foreach (Job each in connection.Jobs)
                {
                    options.Keywords.Add(each.ID.ToString(CultureInfo.InvariantCulture), each.ID.ToString(CultureInfo.InvariantCulture));
                }
                options.Keywords.Default = job?.ID.ToString(CultureInfo.InvariantCulture);
                PromptResult answer = drawing.Editor.GetKeywords(options);
                if (answer.Status != PromptStatus.OK)
                {
                    return;
                }
                job = connection.Jobs[long.Parse(answer.StringResult, CultureInfo.InvariantCulture)];
            }
            if (!ReferenceEquals(null, job))
            {
                connection.Jobs.SetSelectedJob(job);
                JobSettings.SetLastSelectedJobId(document, job.ID);
            }
        }

        /// <summary>
        /// Releases what ties a drawing to an application: an embedded drawing closes its databases and application,
        /// a drawing of the enterprise application leaves it.
        /// </summary>
        private static void CloseDrawing(Document drawing)
        {
            if (!ReferenceEquals(null, DocumentManager.GetIDMDocument(drawing)))
            {
                DocumentManager.CloseDocument(drawing);
            }
            else
            {
                DocumentManager.RemoveEnterpriseDocument(DocumentManager.EnterpriseApplication as EnterpriseApplication, drawing);
            }
        }

        /// <summary>
        /// The data shown in the active drawing changed: the screen is refreshed from the maps, or once the graphics
        /// generation running now has ended.
        /// </summary>
        internal static void DataUpdated()
        {
            if (graphicsGenerating > 0)
            {
                refreshPending = true;
                return;
            }
            refreshPending = false;
            AcMapMap.ForceScreenRefresh();
        }

        /// <summary>A layer source of the drawing was refreshed: its data is shown anew.</summary>
        internal static void gwsInterface_LayerSourceRefresh(object sender, GwsLayerSourceEventArgs e)
        {
            DataUpdated();
        }

        internal static void embeddedApplicationGraphicsGenerator_Generating(object sender, GraphicsGeneratorEventArgs e)
        {
            graphicsGenerating++;
        }

        internal static void embeddedApplicationGraphicsGenerator_Generated(object sender, GraphicsGeneratorEventArgs e)
        {
            graphicsGenerating = Math.Max(0, graphicsGenerating - 1);
            if (graphicsGenerating == 0 && refreshPending)
            {
                DataUpdated();
            }
        }

        /// <summary>Graphics generated with the enterprise application's display settings count as a generation too.</summary>
        internal static void displayModelSettings_GraphicsGenerating(object sender, EventArgs e)
        {
            embeddedApplicationGraphicsGenerator_Generating(sender, null);
        }

        internal static void displayModelSettings_GraphicsGenerated(object sender, EventArgs e)
        {
            embeddedApplicationGraphicsGenerator_Generated(sender, null);
        }

        /// <summary>
        /// The active drawing, in edit set or offline mode, is about to close: the enterprise application's state (job,
        /// workspace, document, display model) is kept with its database so that it can be switched back, and its
        /// layers no longer refresh the drawing.
        /// </summary>
        internal static void ActiveDocument_BeginDocumentClose(object sender, DocumentLockModeChangedEventArgs e)
        {
            IDMDocument document = DocumentManager.GetIDMDocument(e.Document);
            if (ReferenceEquals(null, document) || !EditSetOfflineEditingCommand.IsInEditSetOrOfflineMode(e.Document))
            {
                return;
            }
            EditSetOfflineEditingHelper.SaveEnterpriseApplicationDataForBackgroundMode(DocumentManager.EnterpriseApplication as EnterpriseApplication, e.Document);
            EditSetOfflineEditingHelper.DeregisterRefreshLayerEvents(document);
        }

        /// <summary>
        /// A coordinate system description whose id (SRID) can be set apart from the described system's, e.g. to its
        /// EPSG number.
        /// </summary>
        internal class CoordinateSystemWrapper : ICsDescription
        {
            private readonly ICsDescription description;

            public CoordinateSystemWrapper(ICsDescription description)
            {
                this.description = description;
                Id = description.Id;
            }

            public int Id { get; set; }

            public string Wkt
            {
                get { return description.Wkt; }
            }

            public string GetCoordinateSystemCode()
            {
                return description.GetCoordinateSystemCode();
            }
        }

        private static void DrawingCreated(object sender, DocumentCollectionEventArgs e)
        {
            drawingsToLoad.Add(e.Document);
        }

        private static void DrawingToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            drawingsToLoad.Remove(e.Document);
            try
            {
                CloseDrawing(e.Document);
            }
            catch (System.Exception ex)
            {
                log.Error("Closing the databases of " + e.Document.Name + " failed", ex);
                TopobaseExtension.AutoCADDocumentEditorWrite(ex.Message);
            }
        }

        /// <summary>
        /// A drawing made current for the first time loads its databases; the application of the drawing made active
        /// becomes the active application.
        /// </summary>
        private static void DrawingActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (drawingsToLoad.Remove(e.Document))
            {
                try
                {
                    LoadDrawing(e.Document);
                }
                catch (System.Exception ex)
                {
                    log.Error("Loading the databases of " + e.Document.Name + " failed", ex);
                    TopobaseExtension.AutoCADDocumentEditorWrite(ex.Message);
                }
            }
            Application application = DocumentManager.GetApplication(e.Document);
            if (!ReferenceEquals(null, application))
            {
                application.Activate();
            }
        }
    }
}
