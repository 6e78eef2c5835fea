using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.DisplayModelManagement.Properties;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// The in-memory database holds the blocks until the definition is saved. After that the DWG
    /// file is the source, and the database is reloaded from it only for the duration of one
    /// operation.
    /// </summary>
    internal class BlockDefinitionDwg : DisplayModelObject, IBlockDefinitionDwg, IDisplayModelItem, ICloneable, ISavable, IDisposable
    {
        #region helper classes

        /// <summary>
        /// Helper class to clean up all AutoCAD DBObjects after quiting AutoCAD
        /// </summary>
        private class DatabaseCleaner
        {
            /// <summary>
            /// involved database references
            /// </summary>
            private readonly IList<WeakReference> databasesToDispose = new List<WeakReference>();

            /// <summary>
            /// Constructor
            /// </summary>
            public DatabaseCleaner()
            {
                // The static cleaner subscribes once per process, so databases that are still
                // alive are disposed before AutoCAD shuts down.
                Application.QuitWillStart += this.OnAutoCADApplicationQuitWillStart;
            }

            /// <summary>
            /// Includes the database in the cleanup list
            /// </summary>
            /// <param name="database">The database.</param>
            public void AddForCleanup(Database database)
            {
                // always clean up other databases as well
                this.RemoveFromCleanup(null);

                // add it, use a weak reference to prevent retaining the database  
                this.databasesToDispose.Add(new WeakReference(database, false));
            }

            /// <summary>
            /// Removes the database from the cleanup list
            /// </summary>
            /// <param name="database">The database.</param>
            public void RemoveFromCleanup(Database database)
            {
                // a copy is needed because to prevent exception (enumerations)
                WeakReference[] databasesToDisposeCopy = new WeakReference[this.databasesToDispose.Count];
                // Entries are removed inside the loop, so it iterates over a copy to avoid
                // changing the list while it is being enumerated.
                this.databasesToDispose.CopyTo(databasesToDisposeCopy, 0);

                foreach (WeakReference wr in databasesToDisposeCopy)
                {
                    // clean up all databases because the number is minimal
                    Database db = wr.Target as Database;
                    // Passing null matches no live database, so it only drops entries whose
                    // database has already been collected.
                    if (null != db)
                    {
                        if (db == database)
                        {
                            this.databasesToDispose.Remove(wr);
                        }
                    }
                    else // the database is already garbage collected, remove it
                    {
                        this.databasesToDispose.Remove(wr);
                    }
                }
            }

            /// <summary>
            /// clear all databases
            /// </summary>
            /// <returns></returns>
            private void ClenaupDatabases()
            {
                // Databases already disposed by their owner are skipped so that Dispose is not
                // called twice.
                foreach (WeakReference wr in this.databasesToDispose)
                {
                    Database db = wr.Target as Database;
                    if (null != db && !db.IsDisposed)
                    {
                        db.Dispose();
                    }
                }
            }

            /// <summary>
            /// Called when [auto CAD application quit will start].
            /// </summary>
            /// <param name="sender">The sender.</param>
            /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
            private void OnAutoCADApplicationQuitWillStart(object sender, EventArgs e)
            {
                // The handler unsubscribes itself first, so the cleanup runs at most once even if
                // the event is raised again.
                Application.QuitWillStart -= this.OnAutoCADApplicationQuitWillStart;
                this.ClenaupDatabases();
            }
        }

        #endregion

        /// <summary>
        /// to ensure all databases are cleaned up when AutoCAD exits
        /// </summary>
        private static DatabaseCleaner Cleaner = new DatabaseCleaner();

        /// <summary>
        /// AutoCAD DWG database
        /// </summary>
        private Database database;

        private IDisplayModelMapLayer displayModelMapLayer;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public BlockDefinitionDwg()
        {
            // This is a fresh, empty database that becomes the working copy for blocks added
            // before the first save.
            this.database = new Database(true, true);
            Cleaner.AddForCleanup(this.database);            
        }

        #region IDwgDefinition implementation

        /// <summary>
        /// Gets the database.
        /// </summary>
        /// <value>The database.</value>
        public Database Database
        {
            get
            {
                return this.database;
            }
        }

        /// <summary>
        /// Adds a new block, will be really added when the block holder is saved.
        /// </summary>
        /// <param name="rec">The rec.</param>
        public void AddBlock(BlockTableRecord rec)
        {
            // no AutoCAD exceptions here, always use system ones
            if (null == rec) { throw new System.ArgumentNullException("rec"); }

            // The cloning copies a block definition from another drawing into this database;
            // Replace overwrites a block of the same name here instead of keeping the old one.
            IdMapping idMapping = new IdMapping();
            ObjectIdCollection idCollection = new ObjectIdCollection();
            idCollection.Add(rec.ObjectId);

            rec.Database.WblockCloneObjects(idCollection, this.Database.BlockTableId,
                                            idMapping, DuplicateRecordCloning.Replace, false);
        }

        public void InsertBlocksTo(IList<string> blockNames, Database insertToDatabase)
        {
            // A saved definition keeps its blocks only in the file, so the database is reloaded
            // before the blocks are read.
            if (this.IsSaved)
            {
                this.LoadDatabaseFromDWG();
            }

            try
            {
                using (Transaction tr = this.database.TransactionManager.StartTransaction())
                {
                    // retrive all Block Table entries and loop over them to find all block names
                    // which need to be inserted into the master container.

                    // open the block table to access all top level entries on it
                    BlockTable blockTable = (BlockTable)tr.GetObject(this.database.BlockTableId, OpenMode.ForRead);

                    // create symbol table enumerator to enumerate via 'foreach'
                    ObjectIdCollection idCollection = new ObjectIdCollection();
                    // Enumerating the block table gives every top-level record; only those whose
                    // names appear in blockNames are cloned.
                    foreach (var id in blockTable)
                    {
                        // open the object to access some properties
                        BlockTableRecord blockTableRecord = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead);

                        // check if this is one of the block names which we are looking for  
                        string blockName = blockTableRecord.Name;
                        if (blockNames.Contains(blockName))
                        {
                            // insert into the master container
                            idCollection.Add(id);
                        }
                    }

                    IdMapping idMapping = new IdMapping();
                    // Existing blocks of the same name in the target database are replaced by
                    // these copies.
                    this.database.WblockCloneObjects(idCollection, insertToDatabase.BlockTableId,
                                                 idMapping, DuplicateRecordCloning.Replace, false);
                }
            }
            finally
            {
                // clean up
                if (this.IsSaved)
                {
                    // The loaded file data is dropped again after use, so a saved definition does
                    // not hold the drawing in memory between calls.
                    this.DisposeDatabase();
                }
            }
        }

        public void Validate()
        {
        }

        /// <summary>
        /// Saves to the specified file resource in the repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="fileResourceId">The file resource Name (with no parent directory are specified)</param>
        public override void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite)
        {
            // The blocks of a saved definition are read from its file first, so SaveAs also works
            // for copying to a new resource id.
            this.Validate();
            DMResourceId dmPath = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);

            if (this.IsSaved)
            {
                this.LoadDatabaseFromDWG();
            }

            try
            {
                // If writing fails, the loaded copy is released and the object keeps its old file
                // and id.
                repository.ResourceService.SetResource(dmPath.MgResourceIdentifier, this.database);                
            }
            catch
            {                
                if (this.IsSaved)
                {
                    this.DisposeDatabase();
                }

                throw;
            }

            // On success, file and id are updated only after the write, so IsSaved turns true only
            // once the resource is really stored.
            this.DisposeDatabase();
            this.file = dmPath.File;
            this.resourceId = dmPath.DisplayModelResourceId;
        }

        /// <summary>
        /// Deletes this Dwg definition (the directory it resides in.)
        /// </summary>
        /// <param name="repository">The repository.</param>
        public void Delete(IDisplayModelRepository repository, bool deep)
        {
            this.Validate();
            this.Delete(repository);
        }

        /// <summary>
        /// Loads a DWG Object
        /// </summary>
        /// <param name="repository">The repository</param>
        /// <param name="fileResourceId">The resource ID of the file (not including extensions)</param>
        public void Load(IDisplayModelRepository repository, string fileResourceId)
        {
            DMResourceId dmPath = new DMResourceId(repository.RepositoryDirectory.FullName, fileResourceId);

            // This needs a layer chain down to a display model; the model's own resource id lets a
            // relative name be found beside it.
            string parentFileResourceId = this.DisplayModelMapLayer.DisplayModelMap.DisplayModel.ResourceId;
            FindResourceLocation(repository, ref dmPath, parentFileResourceId);

            this.file = dmPath.File;
            this.resourceId = dmPath.DisplayModelResourceId;
        }

        #endregion

        /// <summary>
        /// Gets or sets the DisplayModelMapLayer containing this block definition
        /// </summary>
        /// <value>The display model map layer.</value>
        public IDisplayModelMapLayer DisplayModelMapLayer
        {
            get
            {
                return this.displayModelMapLayer;
            }
            set
            {
                this.displayModelMapLayer = value;
            }
        }

        /// <summary>
        /// Sets the resource Id to a null value
        /// </summary>
        public string SetResourceIdToNull()
        {
            string retval = this.ResourceId;
            this.ResourceId = null;
            return retval;
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        public object Clone()
        {
            // Create a clone object
            BlockDefinitionDwg clone = (BlockDefinitionDwg)BlockDefinitionDwgFactory.Create();
            // Cloning takes its block names from the owning layer, so a definition without a layer
            // cannot be cloned.
            if (this.DisplayModelMapLayer == null)
            {
                throw new DisplayModelException(this.ResourceId, Resources.ExceptionCantCloneDwg);
            }
            IList<string> blockNames = this.DisplayModelMapLayer.CollectBlockNames();
            // Insert all blocks into the clone object database
            this.DisplayModelMapLayer.BlockDefinitionDwg.InsertBlocksTo(blockNames, clone.Database);
            clone.DisplayModelMapLayer = this.DisplayModelMapLayer;
            clone.Validate();
            return clone;
        }

        /// <summary>
        /// Loads the database from DWG.
        /// </summary>
        private void LoadDatabaseFromDWG()
        {
            // open the DWG file by opening users drawing via the database
            this.database.Dispose();
            // Disposed first and then unregistered, so the cleaner never keeps a reference to a
            // dead database; the new database is registered in the same way.
            Cleaner.RemoveFromCleanup(this.database);
            this.database = new Database(false, true);
            Cleaner.AddForCleanup(this.database);            
            try
            {
                this.database.ReadDwgFile(this.file.FullName, FileShare.Read, true, null);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                // Only a missing file becomes ResourceDoesNotExistException; all other AutoCAD
                // errors are wrapped in a generic display model error.
                if (e.Message == "eFileNotFound")
                {
                    throw new ResourceDoesNotExistException(this.ResourceId, Resources.ExceptionResourceNotFound + this.ResourceId, e);
                }

                throw new DisplayModelException(this.ResourceId, this.ResourceId, e);
            }
        }

        /// <summary>
        /// Disposes the database.
        /// </summary>
        private void DisposeDatabase()
        {   
            this.database.Dispose();
            Cleaner.RemoveFromCleanup(this.database);
            this.database = new Database(true, true);
            Cleaner.AddForCleanup(this.database);            
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Unregistering first prevents the cleaner from disposing this database again when
            // AutoCAD quits.
            if (disposing)
            {
                Cleaner.RemoveFromCleanup(this.database);
                if (!this.database.IsDisposed)
                {
                    this.database.Dispose();
                }
                // The database is null after this, so any further use of the object fails.
                this.database = null;
            }        
        }
        #endregion
    }
}
