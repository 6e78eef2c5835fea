using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.IDM.AutoCADEmbedded;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Data.Sys;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Loader.Properties;
using JetBrains.Annotations;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Application = Autodesk.Map.IM.Forms.Application;
using Sys = Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.Loader
{
    /// <summary>
    /// Maps each open drawing's Database to the IDMDocument that ties it to an application. Entries
    /// are keyed by Database, so the save events, which only supply the Database as sender, find
    /// the same entry that a Document lookup finds.
    /// </summary>
    public class IDMDocumentManager : IDisposable
    {
        readonly HashMap<Database, IDMDocument> documents = new HashMap<Database, IDMDocument>();
        bool disposed;
        /// <summary>
        /// Holds the incremental save percent that was in force before a save of a managed drawing
        /// set it to zero; null means there is nothing to restore. One field serves every drawing
        /// this manager tracks.
        /// </summary>
        int? iSavePercentOldValue;

        /// <summary>
        /// Gets whether the specified document is an IDM Document or not
        /// </summary>
        /// <param name="document">The document to check if it is an IDM Document or not</param>
        /// <returns>true if the document is an IDM document and false if it is not</returns>
        public static bool IsIDMDocument([CanBeNull] Document document)
        {
            if (object.ReferenceEquals(null, document))
                return false;

            // A drawing counts as an IDM drawing when its file reader finds at least one stored
            // key. A drawing with no keys gives false.
            using (AutoCADFileReader reader = new AutoCADFileReader(document.Database))
                return reader.ReadAllKeys().Count > 0;
        }

        /// <summary>
        /// Closes the specified document.
        /// </summary>
        /// <param name="document">The document to be closed.</param>
        public virtual void CloseDocument(Document document)
        {
            IDMDocument idmDocument;
            if (documents.TryGetValue(document.Database, out idmDocument))
            {
                try
                {
                    // Handlers are detached before the IDM document closes, so no save event
                    // reaches a document that is being closed.
                    document.Database.BeginSave -= DatabaseBeginSave;
                    document.Database.AbortSave -= DatabaseAbortSave;
                    document.Database.SaveComplete -= DatabaseSaveComplete;

                    idmDocument.CloseDocument();
                    RemoveDocument(document);
                }
                finally
                {
                    if (idmDocument != null)
                        idmDocument.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes the specified document.
        /// </summary>
        /// <param name="document">The document to be removed.</param>
        protected virtual void RemoveDocument(Document document)
        {
            // A disposed Document's Database is not looked up, so in that case the entry stays in
            // the map.
            if (!document.IsDisposed)
            {
                IDMDocument idmDocument;
                if (documents.TryGetValue(document.Database, out idmDocument))
                {
                    try
                    {
                        // Remove sits inside try so that the IDM document is disposed even if
                        // Remove throws.
                        documents.Remove(document.Database);
                    }
                    finally
                    {
                        idmDocument.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Loads a document.
        /// </summary>
        /// <param name="application">The embedded application that is responsible for the document.</param>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <returns>An IDM document.</returns>
        [CanBeNull]
        public virtual IDMDocument LoadDocument(EmbeddedApplication application, Document document)
        {
            return LoadDocument(application, document, null);
        }

        /// <summary>
        /// Loads a document.
        /// </summary>
        /// <param name="application">The embedded application that is responsible for the document.</param>
        /// <param name="document">The AutoCAD DWG document.</param>       
        /// <param name="status">The status display.</param> 
        /// <returns>An IDM document.</returns>
        [CanBeNull]
        public virtual IDMDocument LoadDocument(EmbeddedApplication application, Document document, [CanBeNull] IStatusDisplay status)
        {
            IDMDocument idmDocument = null;

            try
            {
                idmDocument = new IDMDocument(application, document) { IsInitializing = true };

                IList<Data.Sys.Document> loadedDocuments;
                try
                {
                    // Registered before LoadDocuments so that the drawing is already known to this
                    // manager while loading runs.
                    AddIDMDocument(document.Database, idmDocument);
                    loadedDocuments = idmDocument.LoadDocuments(status);
                }
                catch (System.IO.PathTooLongException ex)
                {
                    application.MessageBox(ex.Message, Resources.MsgTitleCantOpenFile, System.Windows.Forms.MessageBoxIcon.Error);
                    idmDocument.Dispose();

                    //remvoe the document....
                    this.RemoveDocument(document);

                    return null;
                }

                // Save handlers and the generator callback are wired only when at least one
                // database was loaded. With none loaded, the drawing is dropped and null is
                // returned.
                if (loadedDocuments.Count > 0)
                {
                    document.Database.BeginSave += DatabaseBeginSave;
                    document.Database.AbortSave += DatabaseAbortSave;
                    document.Database.SaveComplete += DatabaseSaveComplete;

                    IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                    if (!object.ReferenceEquals(null, generator))
                        generator.DocumentBelongsToApplication = delegate(Document d) { return object.ReferenceEquals(GetApplication(d), application); };

                    return idmDocument;
                }
                else
                {
                    idmDocument.Dispose();
                    RemoveDocument(document);
                }

                return null;
            }
            catch
            {
                if (idmDocument != null)
                    idmDocument.Dispose();

                RemoveDocument(document);
                throw;
            }
        }

        /// <summary>
        /// Gets the application (if any) associated with a document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <returns>An embedded application or null if no application is responsible for the specified document.</returns>
        [CanBeNull]
        public virtual Application GetApplication([CanBeNull] Document document)
        {
            if (document == null)
            {
                return null;
            }
            
            IDMDocument idmDocument = GetDocument(document);

            Application application = null;
            if (!object.ReferenceEquals(null, idmDocument))
                application = idmDocument.Application;

            return application;
        }

        /// <summary>
        /// Gets the IDM document that is responsible for the specified document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <returns>An IDM document or null if no application is responsible for the specified document.</returns>
        [CanBeNull]
        public virtual IDMDocument GetIDMDocument([CanBeNull] Document document)
        {
            return GetDocument(document);
        }

        /// <summary>
        /// Adds a database to a document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <param name="database">The database identifier.</param>
        /// <param name="showForms">Whether to show IM forms or not.</param>
        /// <param name="documentName">The Document's name to be set in the workspace</param>
        public virtual void AddDatabase(Document document, string database, bool showForms = false, string documentName = "")
        {
            IDMDocument idmDocument;
            // Only the first call for a drawing creates an embedded application and opens its
            // workspace. Later calls reuse the existing IDM document and just add another database
            // to it.
            if (!documents.TryGetValue(document.Database, out idmDocument))
            {
                try
                {
                    EmbeddedApplication application = new EmbeddedApplication(document.Name, showForms);
                    application.OpenIDMWorkspace();


                    idmDocument = new IDMDocument(application, document);
                    AddIDMDocument(document.Database, idmDocument);

                    document.Database.BeginSave += DatabaseBeginSave;
                    document.Database.AbortSave += DatabaseAbortSave;
                    document.Database.SaveComplete += DatabaseSaveComplete;

                    IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                    if (!object.ReferenceEquals(null, generator))
                        generator.DocumentBelongsToApplication = delegate(Document d) { return object.ReferenceEquals(GetApplication(d), application); };
                }
                catch
                {
                    if (idmDocument != null)
                        idmDocument.Dispose();

                    throw;
                }
            }

            // With no documentName given, the entry is named after the drawing window's title.
            idmDocument.AddDatabase(string.IsNullOrEmpty(documentName) ? document.Window.Text : documentName, database);
        }

        /// <summary>
        /// Gets the collection of managed documents.
        /// </summary>
        public ICollection<IDMDocument> ManagedDocuments { get { return documents.Values.ToList(); } }

        /// <summary>
        /// Returns a value indicating whether the specified document is a known document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <returns>true if it is a known IM document; false otherwise.</returns>
        public bool Contains([CanBeNull] Document document)
        {
            if (object.ReferenceEquals(null, document))
                return false;

            IDMDocument idmDocument;
            return documents.TryGetValue(document.Database, out idmDocument);
        }

        #region IDocumentManager members

        /// <summary>
        /// Gets the IDM document that is responsible for the specified document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>
        /// <returns>An IDM document or null if no application is responsible for the specified document.</returns>
        [CanBeNull]
        private IDMDocument GetDocument([CanBeNull] Document document)
        {
            if (object.ReferenceEquals(null, document))
                return null;

            IDMDocument idmDocument;
            documents.TryGetValue(document.Database, out idmDocument);
            return idmDocument;
        }


        #endregion

        #region Private and helper methods

        /// <summary>
        /// Handles the save event.
        /// Writes the database identifications into the drawings.
        /// </summary>
        /// <param name="sender">The database.</param>
        /// <param name="e">The event arguments.</param>
        void DatabaseBeginSave(object sender, DatabaseIOEventArgs e)
        {
            Database database = (Database)sender;
            IDMDocument idmDocument;
            if (documents.TryGetValue(database, out idmDocument))
            {
                AcadPreferences preferences = (AcadPreferences)Autodesk.AutoCAD.ApplicationServices.Application.Preferences;

                // Incremental save is switched off while the IDM links are written. The old value
                // is kept only when it was nonzero, so a user setting of 0 is left as it is and
                // nothing is restored afterwards.
                int iSavePercent = preferences.OpenSave.IncrementalSavePercent;
                if (iSavePercent != 0)
                {
                    iSavePercentOldValue = iSavePercent;
                    preferences.OpenSave.IncrementalSavePercent = 0;
                }

                // The database identifications are written during BeginSave, before the file
                // itself is written.
                idmDocument.Save(database);
            }
        }


        /// <summary>
        /// Event is raised by Autocad if the save failed
        /// </summary>
        /// <param name="sender">the database (<see cref="Autodesk.AutoCAD.DatabaseServices.Database"/>)</param>
        /// <param name="e">event args (<see cref="System.EventArgs"/>)</param>
        void DatabaseAbortSave(object sender, EventArgs e)
        {
            // An aborted save restores the setting just as a completed save does. Clearing the
            // field makes sure the value is restored only once.
            if (iSavePercentOldValue.HasValue)
            {
                //restore the old value of incremental save percent
                AcadPreferences preferences = (AcadPreferences)Autodesk.AutoCAD.ApplicationServices.Application.Preferences;
                preferences.OpenSave.IncrementalSavePercent = iSavePercentOldValue.Value;

                iSavePercentOldValue = null;
            }
        }

        /// <summary>
        /// Event is raised by Autocad after DWG saved.
        /// </summary>
        /// <param name="sender">the database (<see cref="Autodesk.AutoCAD.DatabaseServices.Database"/>)</param>
        /// <param name="e">event args (<see cref="System.EventArgs"/>)</param>
        void DatabaseSaveComplete(object sender, DatabaseIOEventArgs e)
        {

            IDMDocument tbDocument;
            // Restored before the document lookup, so the setting comes back even when the saved
            // database is not in the map.
            if (iSavePercentOldValue.HasValue)
            {
                //restore incremental save percent
                AcadPreferences preferences = (AcadPreferences)Autodesk.AutoCAD.ApplicationServices.Application.Preferences;
                preferences.OpenSave.IncrementalSavePercent = iSavePercentOldValue.Value;

                iSavePercentOldValue = null;
            }
            
            Database database = (Database)sender;
            if (documents.TryGetValue(database, out tbDocument))
            {
                //sync the workspace name with dwg's windows name. If no command triggered this event, do not do this
                if (string.IsNullOrEmpty(tbDocument.AutoCADDocument.CommandInProgress))
                    return;

                Workspace workspace = tbDocument.Application.Workspace;
                if (object.ReferenceEquals(null, workspace))
                    return;

                string oldName = workspace.Name;
                // The window title becomes the workspace name. A candidate is accepted when it
                // equals the current name or no workspace in the connection uses it yet. Saving
                // under an unchanged title therefore keeps the old name, and a title taken by
                // another workspace gets a postfix.
                string newName = Utility.MakeUniqueWithPostfix(tbDocument.AutoCADDocument.Window.Text,
                                                               s => s.Equals(oldName, StringComparison.Ordinal) || !tbDocument.Application.Connection.Workspaces.Contains(s));
                if (!string.Equals(oldName, newName, StringComparison.Ordinal))
                {
                    workspace.Name = newName;
                    workspace.Update();

                    // The stored document is renamed only when the workspace holds exactly one.
                    // With zero or several documents, only the workspace name changes.
                    if (workspace.Documents.Count != 1)
                        //there are more than one documents in the workspace. So don't make changes to drawing
                        return;

                    Data.Sys.Document theDocument = workspace.Documents[0];
                    theDocument.Name = newName;
                    theDocument.Update();
                }
            }
        }

        /// <summary>
        /// Adds a document.
        /// </summary>
        /// <param name="database">The AutoCAD database object associated with the drawing.</param>
        /// 
        protected void AddIDMDocument(Database database, IDMDocument uudmDocument)
        {
            documents.Put(database, uudmDocument);
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Releases resources held by an instance of an <see cref="IDMDocumentManager"/> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Relases all resources held by the object.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only managed disposal releases the IDM documents. The finalizer path touches
                    // no other objects, and entries are never removed from the map here.
                    foreach (KeyValuePair<Database, IDMDocument> pair in documents)
                    {
                        pair.Value.Dispose();
                    }
                }

                //disposed on all managed and unmanaged resources
                disposed = true;
            }
        }

        /// <summary>
        /// Called by the destructor.
        /// </summary>
        ~IDMDocumentManager()
        {
            Dispose(false);
        }

        #endregion
    }
}
