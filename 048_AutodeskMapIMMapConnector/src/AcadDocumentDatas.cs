/*
 * Keeps a registry of AcadDocumentData objects in two parallel lists, where position i of
 * _documents and position i of _acadDocumentDatas always describe the same document. That position
 * is the handle that Add returns and that ForDrawingHandle and RemoveAt take. Lookups by document,
 * database or the current working database reuse an existing entry or create one through Add.
 * RemoveAt disposes an entry and leaves a null slot instead of shrinking the lists, so the handles
 * of the other entries keep their values. Dispose disposes every remaining entry and drops both
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using JetBrains.Annotations;
using ADATASERVICES=Autodesk.AutoCAD.DatabaseServices;

using aDoc = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.MapConnector
{
    internal class AcadDocumentDatas : IDisposable
    {
        private bool disposed = false;
        private List<aDoc> _documents = new List<aDoc>();
        private List<AcadDocumentData> _acadDocumentDatas = new List<AcadDocumentData>();

        public AcadDocumentDatas() { }

        /// <summary>
        /// List indexing throws ArgumentOutOfRangeException for a bad index and returns null for a
        /// slot cleared by RemoveAt.
        /// </summary>
        protected AcadDocumentData this[int index]
        {
            get { return _acadDocumentDatas[index]; }
        }

        public int IndexOf(aDoc doc)
        {
            return _documents.IndexOf(doc);
        }

        public int IndexOf(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            // Maps the database to its document through the DocumentManager and searches by
            // document.
            aDoc doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetDocument(db);
            return this.IndexOf(doc);
        }

		public bool TryGetValue([NotNull]aDoc acadDocument, [CanBeNull]out AcadDocumentData docData)
		{
			if (null == acadDocument)
			{
				throw new ArgumentNullException("acadDocument");
			}

			// The out value is null whenever false is returned.
			docData = null;
			int index = this.IndexOf(acadDocument);
			if (-1 != index)
			{
				docData = _acadDocumentDatas[index];
				return true;
			}

			return false;
		}

        /// <summary>
        /// The new data binds to the database of doc (see AcadDocumentData). Both lists
        /// grow together and nothing checks for duplicates, so callers look the document up first.
        /// </summary>
        public int Add(aDoc doc)
        {
            // If the constructor throws (for example ACADDatabaseException), neither list has
            // grown yet, so the two lists stay aligned.
            AcadDocumentData docData = new AcadDocumentData(doc);
            _acadDocumentDatas.Add(docData);
            _documents.Add(doc);
            // The handle is the new last position; with three slots already present, including any
            // null ones, it returns 3.
            return _documents.Count - 1;
        }

        public AcadDocumentData ForDatabase(Autodesk.AutoCAD.DatabaseServices.Database db)
        {
            for (int index = 0; index < _documents.Count; index++)
            {
                aDoc doc = _documents[index];
                // Cleared slots hold null documents and are skipped; the search compares
                // databases, so ForDocument also resolves here.
                if (null != doc
                    && doc.Database == db)
                {
                    return _acadDocumentDatas[index];
                }
            }

            // No entry exists yet, so the document is resolved through the DocumentManager and
            // registered, and the fresh entry is returned.
            aDoc doc2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetDocument(db);
            if (null == doc2)
            {
                throw new MapGWSException("Document for database is null");
            }

            int index2 = Add(doc2);
            return _acadDocumentDatas[index2];
        }

        public AcadDocumentData ForDrawingHandle(int drawingDocumentHandle)
        {
            // The handle is a list position. For example, after RemoveAt(1), ForDrawingHandle(1)
            // finds null and throws MapGWSException, while an index past the end throws from the
            // list itself.
            AcadDocumentData docData = this[drawingDocumentHandle];
            if (docData == null)
            {
                throw new MapGWSException("Invalid document handle");
            }
            return docData;
        }

        public AcadDocumentData ForDocument(aDoc doc)
        {
            return ForDatabase(doc.Database);
        }

        /// <summary>
        /// Returns the interface for the document of the current working database and creates the
        /// entry on first use. It returns null when there is no working database and throws when
        /// that database has no document.
        /// </summary>
        public Autodesk.Map.IM.GwsInterface.GwsInterface GetGWSInterface()
        {
            aDoc doc = null;
            Database dwg = ADATASERVICES.HostApplicationServices.WorkingDatabase;
            if (null != dwg)
            {
                doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.GetDocument(dwg);

                if (null != doc)
                {
                    foreach(AcadDocumentData ls in _acadDocumentDatas.Where(ls => ls != null))
                    {
                        if(ls.AutoCadDocument == doc)
                        {
                            return ls.GwsInterface;
                        }
                    }
                    Add(doc);
                    // Add appends at the end, so this second scan finds the entry that was just
                    // created.
                    foreach(AcadDocumentData ls in _acadDocumentDatas.Where(ls => ls != null))
                    {
                        if(ls.AutoCadDocument == doc)
                        {
                            return ls.GwsInterface;
                        }
                    }
                }
                else
                {
                    throw new MapGWSException("Document is null");
                }
            }
            return null;
        }

        public void RemoveAt(int index)
        {
            // The slot is set to null rather than removed so that the positions of later entries,
            // which callers hold as handles, do not shift.
            _documents[index] = null;
            AcadDocumentData acadDoc = _acadDocumentDatas[index];
            if (acadDoc != null)
            {
                // Disposing also removes the interface from the document's UserData.
                acadDoc.Dispose();
            }
            _acadDocumentDatas[index] = null;
        }

        #region Dispose

        ~AcadDocumentDatas()
        {
            if (!disposed)
            {
                // Dispose(false) releases nothing; entries are disposed only on the explicit
                // Dispose path.
                Dispose(false);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_acadDocumentDatas != null)
                {
                    foreach (AcadDocumentData docData in _acadDocumentDatas)
                    {
                        if (docData != null)
                        {
                            docData.Dispose();
                        }
                    }
                    _acadDocumentDatas.Clear();
                }
                _documents = null;
                _acadDocumentDatas = null;
            }
        }

        public void Dispose()
        {
            // Runs once; the disposed flag is set only after Dispose(true) completes.
            if (!disposed)
            {
                Dispose(true);
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion
    }
}
