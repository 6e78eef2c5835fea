// Stand-in for the CAD host's set of open drawings: held in memory, one of them active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection : IEnumerable
    {
        readonly List<Document> documents = new List<Document>();
        Document active;
        int drawingNumber;

        internal DocumentCollection() { }

        public event DocumentCollectionEventHandler DocumentCreated;

        /// <summary>Raised when the active drawing is locked for a command, before the command runs.</summary>
        public event DocumentLockModeChangedEventHandler DocumentLockModeChanged;

        internal void RaiseDocumentLockModeChanged(Document document, string globalCommandName)
        {
            DocumentLockModeChanged?.Invoke(this, new DocumentLockModeChangedEventArgs(document, globalCommandName));
        }

        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        public event DocumentCollectionEventHandler DocumentActivated;

        /// <summary>Raised for the active drawing, while still open, before another one (or none) becomes active.</summary>
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;

        /// <summary>Raised when another drawing becomes the active one.</summary>
        public event DocumentCollectionEventHandler DocumentBecameCurrent;

        public int Count => documents.Count;

        /// <summary>Raised for a drawing about to become the active one.</summary>
        public event DocumentCollectionEventHandler DocumentToBeActivated;

        /// <summary>Whether the active drawing may be switched; while false, setting <see cref="MdiActiveDocument"/> is ignored.</summary>
        public bool DocumentActivationEnabled { get; set; } = true;

        /// <summary>True while no command runs in the active drawing: code then runs in the application's context.</summary>
        public bool IsApplicationContext => active == null || string.IsNullOrEmpty(active.CommandInProgress);

        private readonly Queue<KeyValuePair<ExecuteInApplicationContextCallback, object>> pending = new Queue<KeyValuePair<ExecuteInApplicationContextCallback, object>>();

        /// <summary>Runs the callback in the application's context: now when no command runs, else when the running command has ended.</summary>
        public void ExecuteInApplicationContext(ExecuteInApplicationContextCallback callback, object data)
        {
            pending.Enqueue(new KeyValuePair<ExecuteInApplicationContextCallback, object>(callback, data));
            if (IsApplicationContext)
                RunApplicationContextCallbacks();
        }

        /// <summary>Runs the callbacks waiting for the application's context, first come first.</summary>
        internal void RunApplicationContextCallbacks()
        {
            while (pending.Count > 0 && IsApplicationContext)
            {
                var next = pending.Dequeue();
                next.Key(next.Value);
            }
        }

        public Document MdiActiveDocument
        {
            get { return active; }
            set
            {
                if (ReferenceEquals(active, value) || !DocumentActivationEnabled && value != null && documents.Contains(active)) return;
                if (value != null) DocumentToBeActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
                if (active != null && documents.Contains(active)) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(active));
                active = value;
                if (value != null) DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
                DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        public IEnumerator GetEnumerator() => documents.ToArray().GetEnumerator();

        /// <summary>The open drawing of the database; null when none holds it.</summary>
        public Document GetDocument(DatabaseServices.Database database) => documents.Find(d => d.Database == database);

        /// <summary>Creates a new drawing named DrawingN.dwg and makes it active.</summary>
        public Document Add(string templateFileName)
        {
            drawingNumber++;
            return Open(new Document("Drawing" + drawingNumber + ".dwg", new DatabaseServices.Database()));
        }

        /// <summary>Opens a drawing file saved by this host and makes it active.</summary>
        public Document Open(string fileName)
        {
            string path = Path.GetFullPath(fileName);
            if (!File.Exists(path)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "Cannot find " + fileName);
            return Open(new Document(path, DatabaseServices.Database.Read(path)));
        }

        Document Open(Document document)
        {
            documents.Add(document);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(document));
            MdiActiveDocument = document;
            return document;
        }

        /// <summary>Closes a drawing unless a begin-close handler vetoes; returns whether it closed.</summary>
        internal bool Close(Document document)
        {
            if (!document.RaiseBeginClose()) return false;
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            documents.Remove(document);
            document.Dispose();
            if (ReferenceEquals(active, document))
                MdiActiveDocument = documents.Count > 0 ? documents[documents.Count - 1] : null;
            return true;
        }
    }
}
