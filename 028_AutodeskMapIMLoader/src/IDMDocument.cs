/*
 * Connects one AutoCAD drawing to the Industry Model SQLite databases it embeds or points to by
 * Uri. LoadDocuments reads the embedded schema and gets a file path for each database, either by
 * unpacking it to a temp file or by using its Uri. CreateAndLoadTbDocument then registers, checks
 * in and opens each file and connects its feature sources, and records the result in a map keyed
 * by schema entry. Save walks that map to compress each embedded file back into the drawing and
 * then rewrites the schema. Connection events on loaded documents mark the drawing dirty once per
 * save cycle. CloseDocument detaches those events, closes and unregisters every application
 * document, and queues the files for deletion on the next AutoCAD idle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Gis.Map.Platform.Utils;
using Autodesk.IDM.AutoCADEmbedded;
using Autodesk.IDM.Embedded;
using Autodesk.IDM.Embedded.Schema;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data.Provider;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.ImageResources;
using Autodesk.Map.IM.Loader.Properties;
using Autodesk.Windows;
using JetBrains.Annotations;
using log4net;
using ManagedInternal;
using OSGeo.MapGuide;
using Application=Autodesk.Map.IM.Forms.Application;
using Document=Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Loader
{
    using Autodesk.Map.IM.Utilities;
    using System.Reflection;

    /// <summary>
    /// Holds the per-drawing state. Dispose releases only the GwsInterface, which exists only when
    /// the application is an EmbeddedApplication.
    /// </summary>
    public class IDMDocument : IDisposable
    {
        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(IDMDocument));

        private bool disposed;
        private readonly IM.Forms.Application application;
        /// <summary>
        /// Null until LoadDocuments finds a schema in the drawing or AddDatabase creates one. Save
        /// and DeleteSqLiteFile both check for null before using it.
        /// </summary>
        private EmbeddedDrawingFiles schema;
        private readonly Document autoCADDocument;
        /// <summary>
        /// Keyed by schema entry and filled only after a successful check-in, so Save finds the
        /// SQLite file of each loaded embedded database here.
        /// </summary>
        private readonly HashMap<EmbeddedDrawingFilesDatabase, IM.Data.Sys.Document> documents;
        /// <summary>
        /// Null while no deletion is pending. A non-null list means ApplicationIdle is subscribed
        /// to AutoCAD's Idle event.
        /// </summary>
        private List<string> filesToBeDeleted;
        /// <summary>
        /// Set on the first data change after a save and cleared by Save, so GWS is asked to dirty
        /// the drawing once per cycle rather than on every edit.
        /// </summary>
        private bool documentIsDirty;
        /// <summary>
        /// Null unless the application is an EmbeddedApplication.
        /// </summary>
        private GwsInterface.GwsInterface gwsInterface;

        /// <summary>
        /// Initializes a new instance of the <see cref="IDMDocument"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="autoCadDocument">The auto cad document.</param>
        public IDMDocument(IM.Forms.Application application, Document autoCadDocument)
        {
            this.application = application;
            autoCADDocument = autoCadDocument;
            documents = new HashMap<EmbeddedDrawingFilesDatabase, IM.Data.Sys.Document>();
            // GwsInterface
            if (application is EmbeddedApplication)
            {
                // The GWS interface is built on this drawing's database and is disposed in Dispose
                // or CloseDocument.
                gwsInterface = new GwsInterface.GwsInterface(autoCADDocument.Database);
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="IDMDocument"/> class.
        /// </summary>
        ~IDMDocument()
        {
            // The finalizer passes false, so the managed GwsInterface is not touched on this path.
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // The flag is set before any release, so a second call returns at once at the check
            // above.
            disposed = true;

            if (disposing)
            {
                // Get rid of managed resources
                GwsInterface.GwsInterface interfaceToDispose = gwsInterface;
                if (interfaceToDispose != null)
                {
                    // The field is cleared before Dispose, so the GwsInterface property stops
                    // handing out the object being disposed.
                    gwsInterface = null;
                    interfaceToDispose.Dispose();
                }
            }
        }


        /// <summary>
        /// Loads the documents.
        /// </summary>
        /// <returns></returns>
        public IList<IM.Data.Sys.Document> LoadDocuments()
        {
            // A null status is replaced by a dummy display inside the overload.
            return LoadDocuments((IStatusDisplay)null);
        }

        /// <summary>
        /// Loads the documents.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public IList<IM.Data.Sys.Document> LoadDocuments([CanBeNull] IStatusDisplay status)
        {
            IList<IM.Data.Sys.Document> loadedDocuments = new List<IM.Data.Sys.Document>();
            AutoCADFileReader reader = new AutoCADFileReader(autoCADDocument.Database);
            // The schema is re-read on each call. A null schema or an empty database list returns
            // an empty list and leaves all event handlers unattached.
            schema = reader.ReadEmbeddedSchema();

            if (!ReferenceEquals(schema, null))
            {
                ICollection<EmbeddedDrawingFilesDatabase> databases = schema.Databases;
                if (databases.Count != 0)
                {
                    // The close veto handler is attached only when the drawing carries at least
                    // one database.
                    autoCADDocument.BeginDocumentClose += DocumentBeginDocumentClose;
                    status = status ?? new DummyStatusDisplay();
                    StatusDisplaySequence sequence = new StatusDisplaySequence(status);
                    foreach (EmbeddedDrawingFilesDatabase _ in databases)
                    {
                        // Two tasks are queued per database, so the two NextTask calls in the loop
                        // below line up with the unpack step and the load step of each entry.
                        sequence.AddTask(3);
                        sequence.AddTask(2);
                    }

                    foreach (EmbeddedDrawingFilesDatabase embeddedDb in databases)
                    {
                        sequence.NextTask();

                        string path = null;
                        // An empty Uri means the database lives inside the drawing and has to be
                        // unpacked to a temp file first.
                        if (string.IsNullOrEmpty(embeddedDb.Uri))
                        {
                            // The temp name is derived from the window title. Invalid path
                            // characters become '_', the extension is dropped, and remaining dots
                            // become '_'. For example, "Site.Plan.dwg" becomes "Site.Plan" and
                            // then "Site_Plan".
                            string filename = autoCADDocument.Window.Text;

                            foreach (var invalidChar in Path.GetInvalidPathChars())
                            {
                                filename = filename.Replace(invalidChar, '_');
                            }
                            filename = Path.GetFileNameWithoutExtension(filename) ?? filename;
                            filename = filename.Replace('.', '_');

                            string tempFileName = EmbeddedConstants.GetTempSqliteFileName(filename);
                            sequence.Minimum = 0;
                            sequence.Maximum = 100;
                            // Progress arrives as a fraction and is scaled to the 0–100 range set
                            // just above. For example, 0.25 sets the value to 25.
                            reader.ReadAndDecompressSqLiteDatabase(embeddedDb.Id, tempFileName,
                                progress => sequence.Value = (int)(progress * 100));
                            path = tempFileName;
                        }
                        else
                        {
                            // A database named by a Uri is opened in place. No copy is made, and
                            // DeleteSqLiteFile leaves that path alone.
                            path = embeddedDb.Uri;
                        }
                        // Step 2
                        sequence.NextTask();

                        // Every database uses the window title as its document name.
                        // CreateTbDocument reuses an existing registration with the same path, or
                        // appends a postfix when the path differs.
                        IM.Data.Sys.Document document = CreateAndLoadTbDocument(embeddedDb, autoCADDocument.Window.Text, path, sequence);
                        // A null result means check-in failed and the file was already queued for
                        // deletion, so the database is skipped.
                        if (!ReferenceEquals(null, document))
                        {
                            loadedDocuments.Add(document);
                        }
                    }
                    if (loadedDocuments.Count > 0)
                    {
                        // Import only when the map is current
                        AcMapMapManagementService.GetInstance(autoCADDocument.Database).MapBecameCurrent += IDMDocument_MapBecameCurrent;
                    }
                    // Forces the display to full once all databases are processed, even if some
                    // were skipped.
                    status.Value = status.Maximum;
                }
            }
            return loadedDocuments;
        }

        /// <summary>
        /// Closes the document.
        /// </summary>
        public virtual void CloseDocument()
        {
            // Documents are copied first so the loop does not iterate the collection it closes
            // documents in.
            IList<IM.Forms.Document> allDocuments = new List<IM.Forms.Document>(application.Documents.Count);
            foreach (var document in application.Documents)
            {
                allDocuments.Add(document);
            }
            foreach (IM.Forms.Document document in allDocuments)
            {
                ((Connection)document.Connection).ExecutingNonQuery -= TBConnectionExecutingNonQuery;
                document.Connection.FeatureDeleted -= TBConnectionFeatureDeleted;
                document.Connection.FeatureInserted -= TBConnectionFeatureInsertedUpdated;
                document.Connection.FeatureUpdated -= TBConnectionFeatureInsertedUpdated;
                // Each document is closed, checked out, and then removed from both the system
                // connection's document list and the workspace list.
                application.Documents.Close(document.Name);
                application.Documents.CheckOut(document.Name);
                application.Connection.Documents.Remove(document.Name);
                application.Connection.WorkspaceDocumentList.Remove(new Guid(document.Id));
                SQLite identifier = ((Connection)document.Connection).Identifier as SQLite;

                // The file name is captured before the document is disposed, because the deletion
                // below needs it.
                string fileName = identifier.FileName;
                document.Dispose();
                // Only queued here. Files named by a schema Uri are excluded, and deletion happens
                // on the next idle.
                DeleteSqLiteFile(fileName);
            }
            // For an embedded application this object owns the application, so the application is
            // disposed together with the GwsInterface.
            if (application is EmbeddedApplication)
            {
                if (!ReferenceEquals(gwsInterface, null))
                {
                    gwsInterface.Dispose();
                }
                application.Dispose();
            }
        }

        /// <summary>
        /// Adds the database.
        /// </summary>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        [CanBeNull]
        public IM.Data.Sys.Document AddDatabase(string documentName, string fileName)
        {
            if (ReferenceEquals(null, schema))
            {
                // Lets a database be added to a drawing that had no embedded schema.
                schema = new EmbeddedDrawingFiles();
            }
            string key;
            using (AutoCADFileReader reader = new AutoCADFileReader(autoCADDocument.Database))
            {
                FileInfo info = new FileInfo(fileName);
                // The key is requested for the bare file name, without its directory.
                key = reader.GetNewKeyFor(info.Name);
            }
            
            EmbeddedDrawingFilesDatabase database = new EmbeddedDrawingFilesDatabase();
            database.Id = key;
            // The new entry has no Uri, so Save treats it as embedded and compresses the file into
            // the drawing.
            schema.AddDatabase(database);
            // Runs without a status display. Returns null when check-in fails.
            return CreateAndLoadTbDocument(database, documentName, fileName, null);
        }

        /// <summary>
        /// Gets the auto CAD document.
        /// </summary>
        /// <value>
        /// The auto CAD document.
        /// </value>
        public Autodesk.AutoCAD.ApplicationServices.Document AutoCADDocument
        {
            get { return autoCADDocument; }
        }

        /// <summary>
        /// Gets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public Autodesk.Map.IM.Forms.Application Application
        {
            get { return application; }
        }

        /// <summary>
        /// Gets the documents.
        /// </summary>
        /// <value>
        /// The documents.
        /// </value>
        public IList<IM.Data.Sys.Document> Documents
        {
            get
            {
                // Returns a copy, so callers cannot change the internal map through it.
                return documents.Values.ToList();
            }
        }

        public GwsInterface.GwsInterface GwsInterface
        {
            get { return gwsInterface; }
        }

        public bool IsInitializing { get; set; }

        /// <summary>
        /// Queues a file rather than deleting it. The first queued file subscribes ApplicationIdle,
        /// which deletes the whole queue in one pass.
        /// </summary>
        private void DeleteSqLiteFile(string fileName)
        {
            // A database named by its Uri is the user's own file, used in place, and is never
            // deleted; only unpacked copies are.
            if (!string.IsNullOrEmpty(fileName) && (ReferenceEquals(null, schema) || !schema.Databases.Any(db => string.Equals(db.Uri, fileName, StringComparison.OrdinalIgnoreCase))))
            {
                if (ReferenceEquals(null, filesToBeDeleted))
                {
                    // Subscribing only when the list is first created keeps ApplicationIdle from
                    // being attached more than once per batch.
                    filesToBeDeleted = new List<string>();
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += ApplicationIdle;
                }
                filesToBeDeleted.Add(fileName);
            }
        }

        /// <summary>
        /// Handles the BeginDocumentClose event of the document.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Autodesk.AutoCAD.ApplicationServices.DocumentBeginCloseEventArgs"/> instance containing the event data.</param>
        private void DocumentBeginDocumentClose(object sender, DocumentBeginCloseEventArgs e)
        {
            EmbeddedApplication embeddedApplication = application as EmbeddedApplication;
            if (!ReferenceEquals(null, embeddedApplication))
            {
                // Closing the drawing is vetoed when the embedded workspace reports it cannot
                // close. Non-embedded applications never veto here.
                if (!embeddedApplication.IDMWorkspaceCanBeClosed())
                {
                    e.Veto();
                }
            }
        }

        /// <summary>
        /// Creates the and load topobase document.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        [CanBeNull]
        private IM.Data.Sys.Document CreateAndLoadTbDocument(EmbeddedDrawingFilesDatabase database, string documentName, string filename, IStatusDisplay status)
        {
            status = status ?? new DummyStatusDisplay();
            // Four steps, each started by a NextTask call: create the registration, check in,
            // open, and connect feature sources.
            StatusDisplaySequence sequence = new StatusDisplaySequence(status, new double[] { 1, 10, 1, 1 });
            
            // Step 1
            sequence.NextTask();
            IM.Data.Sys.Document document = CreateTbDocument(documentName, filename);
            

            // Step 2
            sequence.NextTask();

            Forms.Document checkedInDocument = null;
            try
            {
                // Check-in failures arrive either as an IndustryModelException or wrapped in a
                // TargetInvocationException. Both show an error dialog and leave checkedInDocument
                // null, while any other wrapped exception is rethrown.
                checkedInDocument = application.Documents.CheckIn(document.Name,sequence);
            }
            catch (IndustryModelException exception)
            {
                HandleStructureUpdateException(exception);
            }
            catch (TargetInvocationException exception)
            {
                if (!ReferenceEquals(exception.InnerException, null) &&
                    exception.InnerException is IndustryModelException)
                {
                    HandleStructureUpdateException(exception.InnerException as IndustryModelException);
                }
                else
                {
                    throw;
                }
            }
            if (ReferenceEquals(null, checkedInDocument))
            {
                // On failure the registration and an unpacked file are removed, and null is returned.
                application.Connection.Documents.Remove(document.Name);
                DeleteSqLiteFile(filename);
                return null;
            }
            // Recorded only after check-in succeeds, so Save and Documents see only loaded
            // databases.
            documents.Add(database, document);
            
            // Step 3
            sequence.NextTask();
            application.Documents.Open(document.Name,sequence);

            // Step 4
            sequence.NextTask();
            // Feature source ids stored by the last Save are reconnected one by one. Without
            // stored ids, the overload that takes no id is used.
            if (!ReferenceEquals(null, database.FeatureSourceId))
            {
                foreach (string fsId in database.FeatureSourceId)
                {
                    GwsDataConnect.ConnectFeatureSource(document.TBConnection, fsId, true);
                }
            }
            else
            {
                GwsDataConnect.ConnectFeatureSource(document.TBConnection, true);
            }
            
            // Reports completion on the caller's display. Handlers are attached only after loading
            // finishes, and CloseDocument removes these same four.
            status.Value = status.Maximum;
            ((Connection)document.TBConnection).ExecutingNonQuery += TBConnectionExecutingNonQuery;
            document.TBConnection.FeatureDeleted += TBConnectionFeatureDeleted;
            document.TBConnection.FeatureInserted += TBConnectionFeatureInsertedUpdated;
            document.TBConnection.FeatureUpdated += TBConnectionFeatureInsertedUpdated;
            return document;
        }

        private void HandleStructureUpdateException(IndustryModelException exception)
        {
            // Shows a fixed resource message owned by the AutoCAD main window. The exception
            // details are not displayed.
            TaskDialog dialog = new TaskDialog()
            {
                WindowTitle = ProductInfo.CurrentProductName,
                MainInstruction = Autodesk.Map.IM.Loader.Properties.Resources.FileNewOpenDocumentCheckInException,
                MainIcon = TaskDialogIcon.Error,
                CommonButtons = TaskDialogCommonButtons.Close
            };
            dialog.Show(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle);
        }

        /// <summary>
        /// Import graphics model once the map is current
        /// </summary>
        void IDMDocument_MapBecameCurrent(object sender, AcMapMapChangeEventArgs args)
        {
            ImportAndSetDisplayModel();
        }

        internal void ImportAndSetDisplayModel()
        {
            // Unsubscribes first, so the import runs once per load even when called directly.
            AcMapMapManagementService.GetInstance(autoCADDocument.Database).MapBecameCurrent -= IDMDocument_MapBecameCurrent;
            IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
            if (ReferenceEquals(null, generator))
            {
                throw new InvalidOperationException("IGraphicsGenerator must be registered.");
            }
            // A null result leaves the generator's current display model unchanged. An imported
            // model is marked internal before it becomes current.
            IDisplayModel model = generator.Import(false);
            if (!ReferenceEquals(null, model))
            {
                model.IsInternal = true;
                generator.DisplayModel = model;
            }
        }

        /// <summary>
        /// Creates the topobase document.
        /// </summary>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        private IM.Data.Sys.Document CreateTbDocument(string documentName, string filePath)
        {
            Autodesk.Map.IM.Data.Sys.Document newDocument;
            Autodesk.Map.IM.Data.Sys.SysConnection sysConn = application.Connection;
            // An existing name with the same file path is reused as is. The path comparison is
            // case-sensitive.
            if (sysConn.Documents.Contains(documentName))
            {
                newDocument = sysConn.Documents[documentName];
                string oldFileName = ((SQLite) newDocument.ConnectionIdentifier).FileName;
                if (string.Equals(filePath, oldFileName, StringComparison.InvariantCulture))
                {
                    return newDocument;
                }
                // A different path gets a new name that the predicate confirms is not yet
                // registered.
                documentName = Utility.MakeUniqueWithPostfix(documentName, s => !sysConn.Documents.Contains(s));
            }
            SQLite sqlite = ConnectionIdentifier.Create<SQLite>();
            sqlite.FileName = filePath;
            newDocument = sysConn.Documents.Add(documentName, sqlite);
            return newDocument;
        }

        /// <summary>
        /// Deletes the pending files once the application is idle.
        /// </summary>
        private void ApplicationIdle(object sender, EventArgs e)
        {
            // Unsubscribes first, so a single idle event drains the whole queue.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= ApplicationIdle;
            if (ReferenceEquals(null, filesToBeDeleted))
            {
                return;
            }
            foreach (string fileName in filesToBeDeleted)
            {
                try
                {
                    // A failed delete is only logged and not retried, because the queue is cleared
                    // afterwards.
                    File.Delete(fileName);
                }
                catch (System.Exception ex)
                {
                    log.Warn(ex.Message, ex);
                }
            }
            filesToBeDeleted.Clear();
            // Setting the list to null lets the next DeleteSqLiteFile call subscribe again.
            filesToBeDeleted = null;
        }

        private void TBConnectionExecutingNonQuery(object sender, CommandExecuteEventArgs e)
        {
            // Any non-query command on a loaded connection counts as a change to the drawing.
            MakeCurrentDrawingDirty();
        }

        private void TBConnectionFeatureInsertedUpdated(object sender, FeatureEventArgs e)
        {
            MakeCurrentDrawingDirty();
            // Inserts, updates and deletes also notify the loader that data changed.
            TopobaseLoader.DataUpdated();
        }

        private void TBConnectionFeatureDeleted(object sender, FidEventArgs e)
        {
            MakeCurrentDrawingDirty();
            TopobaseLoader.DataUpdated();
        }

        /// <summary>
        /// After more than one check calling the havechanged make dirty function, which is too slow for a quick changing
        /// of database values
        /// </summary>
        private void MakeCurrentDrawingDirty()
        {
            // Once set, the flag suppresses further calls until Save clears it. For example, a
            // hundred updates after a save trigger one GWS call.
            if (!documentIsDirty)
            {
                documentIsDirty = true;
                GwsUtils.Instance.MakeCurrentDrawingDirty();
            }
        }

        internal void Save(Database database)
        {
            // Cleared first, so the next change after this save dirties the drawing again.
            documentIsDirty = false;
            if (!ReferenceEquals(null, schema))
            {
                Autodesk.IDM.AutoCADEmbedded.AutoCADFileWriter writer = new Autodesk.IDM.AutoCADEmbedded.AutoCADFileWriter(database);
                // Embedded data is dropped and rewritten from scratch. Only Uri-less entries with
                // a loaded SQLite document get their file compressed in; Uri entries stay
                // external.
                writer.Drop();
                foreach (EmbeddedDrawingFilesDatabase embeddedDb in schema.Databases)
                {
                    if (string.IsNullOrEmpty(embeddedDb.Uri))
                    {
                        IM.Data.Sys.Document document;
                        if (documents.TryGetValue(embeddedDb, out document))
                        {
                            SQLite sqlite = document.ConnectionIdentifier as SQLite;
                            if (!ReferenceEquals(null, sqlite))
                            {
                                // Feature source ids are refreshed before writing, so the schema
                                // written below carries them for the next LoadDocuments.
                                StoreFeatureSourceId(embeddedDb, sqlite);
                                writer.CompressAndWriteSqLiteDatabase(embeddedDb.Id, sqlite.FileName);
                            }
                        }
                    }
                }
                // The schema is written after all databases, so it describes the data just stored.
                writer.WriteEmbeddedSchema(schema);
                CIP.Waypoints.EmbeddedDatabaseWP.SetWaypoint("SAVE_AS_EMBEDDED_DRAWING");
            }
        }

        private void StoreFeatureSourceId(EmbeddedDrawingFilesDatabase filesDatabase, SQLite identifier)
        {
            // Maps each FeatureSource resource id to the file named in its parameters, for
            // resources whose Provider starts with this SQLite identifier's FDO provider name.
            HashMap<string, string> expectedFeatureSources = new HashMap<string, string>();
            MgResourceService resourceService = Autodesk.Gis.Map.Platform.Utils.Util.ResourceService;
            // We check every feature source, to check if they reference our connection
            Dictionary<string, string> items = resourceService.GetAllResources("FeatureSource");
            foreach (string fs in items.Keys)
            {
                MgByteReader resourceContent = resourceService.GetResourceContent(new MgResourceIdentifier(fs));
                string rawXml = resourceContent.ToString();
                if (!string.IsNullOrEmpty(rawXml))
                {
                    // Resources with empty content, no root, or no Provider element are skipped.
                    XDocument feature = XDocument.Parse(rawXml);
                    if (!ReferenceEquals(null, feature.Root))
                    {
                        XElement provider = feature.Root.Element("Provider");
                        if (!ReferenceEquals(null, provider))
                        {
                            string providerValue = provider.Value;
                            if (!string.IsNullOrEmpty(providerValue) && providerValue.StartsWith(identifier.FdoProviderName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Pairs each Parameter element with its children, keeps the pairs
                                // whose Name child reads "File", and takes that Parameter's Value.
                                // For example,
                                // <Parameter><Name>File</Name><Value>x.sqlite</Value></Parameter>
                                // yields "x.sqlite".
                                string sf = feature.Root.Elements("Parameter")
                                    .SelectMany(el => el.Elements(), (el, p) => new {el, p})
                                        .Where(d => d.p.Name == "Name" && d.p.Value == "File")
                                            .Select(d => d.el.Element("Value").Value)
                                                .First();
                                if (!string.IsNullOrEmpty(sf))
                                {
                                    expectedFeatureSources.Add(fs, sf);
                                }
                            }
                        }
                    }
                }
            }
            // Cleared first, so ids from an earlier save do not survive when no resource matches
            // any more.
            filesDatabase.FeatureSourceId = null;
            List<string> names = new List<string>();
            foreach (var pair in expectedFeatureSources)
            {
                // Only resources whose file matches this database's file, ignoring case, are kept.
                if (string.Equals(identifier.FileName, pair.Value, StringComparison.OrdinalIgnoreCase))
                {
                    names.Add(pair.Key);
                }
            }
            if (names.Count > 0)
            {
                // Left null when nothing matched, which makes the next load use the connect
                // overload that takes no id.
                filesDatabase.FeatureSourceId = names.ToArray();
            }
        }
    }
}
