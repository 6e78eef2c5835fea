// Stand-in for the CAD host's drawing document: its database, command line editor, running command, queued input, user data and pick-first set.
using System;
using System.Collections;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document : IDisposable
    {
        internal Document(string name, Database database)
        {
            Name = name;
            Database = database;
            Editor = new Editor(this);
            Window = new Window { Text = Path.GetFileName(name) };
        }

        public string Name { get; internal set; }

        public Database Database { get; }

        /// <summary>The transaction manager of the drawing's database.</summary>
        public TransactionManager TransactionManager => (TransactionManager)Database.TransactionManager;

        public Editor Editor { get; }

        public Window Window { get; }

        /// <summary>Data applications keep with the drawing while it is open, by key.</summary>
        public Hashtable UserData { get; } = new Hashtable();

        /// <summary>Global name of the command that runs, empty between commands.</summary>
        public string CommandInProgress { get; internal set; } = string.Empty;

        public bool IsDisposed { get; private set; }

        /// <summary>True while the drawing is the active one.</summary>
        public bool IsActive => ReferenceEquals(Core.Application.DocumentManager.MdiActiveDocument, this);

        /// <summary>Number of locks held on the drawing.</summary>
        public int LockCount { get; internal set; }

        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock(this);

        /// <summary>Closes the drawing without saving (unless a begin-close handler vetoes).</summary>
        public void CloseAndDiscard()
        {
            Core.Application.DocumentManager.Close(this);
        }

        public event DocumentBeginCloseEventHandler BeginDocumentClose;

        /// <summary>Raised when the pick-first set changes.</summary>
        public event EventHandler ImpliedSelectionChanged;

        /// <summary>Queues the text as typed input, run when the current command has ended.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            global::CadHost.Host.Queue(command);
        }

        internal bool RaiseBeginClose()
        {
            var args = new DocumentBeginCloseEventArgs();
            BeginDocumentClose?.Invoke(this, args);
            return !args.IsVetoed;
        }

        /// <summary>Raised when the drawing's current view changed.</summary>
        public event EventHandler ViewChanged;

        internal void OnViewChanged()
        {
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnImpliedSelectionChanged()
        {
            ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() => IsDisposed = true;
    }
}
