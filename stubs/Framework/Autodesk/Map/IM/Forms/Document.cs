// Stand-in for the framework's open document: one database of the workspace, with its plug-ins, menus and toolbars.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Forms
{
    public class Document : System.IDisposable
    {
        private readonly Data.Sys.Document sysDocument;

        internal Document(Application application, Data.Sys.Document sysDocument)
        {
            Application = application;
            this.sysDocument = sysDocument;
            sysDocument.TBConnection.Document = this;
            sysDocument.TBConnection.DocumentName = sysDocument.Name;
            Map.Connection = sysDocument.TBConnection;
            ReportEngine = new Report.ReportEngine(sysDocument.TBConnection);
        }

        /// <summary>Raised when the document becomes the application's active document.</summary>
        public event EventHandler Activated;

        /// <summary>The document's map view.</summary>
        public DocumentMap Map { get; } = new DocumentMap();

        internal void RaiseActivated()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised when another document (or none) becomes the application's active document.</summary>
        public event EventHandler DeActivated;

        internal void RaiseDeActivated()
        {
            DeActivated?.Invoke(this, EventArgs.Empty);
        }

        public Application Application { get; }

        public Application ApplicationObject
        {
            get { return Application; }
        }

        public Report.ReportEngine ReportEngine { get; }

        private Dialogs dialogs;

        /// <summary>The form dialogs of the document's feature classes.</summary>
        public Dialogs Dialogs
        {
            get { return dialogs ?? (dialogs = new Dialogs(this)); }
        }
        /// <summary>The document's settings.</summary>
        public Settings.Database Settings { get; } = new Settings.Database();

        public string Name
        {
            get { return sysDocument.Name; }
        }

        public string Id
        {
            get { return sysDocument.Id; }
        }

        public TBConnection Connection
        {
            get { return sysDocument.TBConnection; }
        }

        /// <summary>True only in the administrator's preview of a document; the editor opens documents for real.</summary>
        /// <summary>Whether the document is ready for use: its connection is open.</summary>
        public bool IsInitialized
        {
            get { return Connection.IsOpen; }
        }

        /// <summary>Shows the form dialog of the class on the features (by their ids); false when the class has none.</summary>
        public bool OpenDialog(string featureClassName, long[] fids, bool modal)
        {
            Data.FeatureClass featureClass = Connection.FeatureClasses[featureClassName];
            Dialog dialog = featureClass == null ? null : Dialogs.Item(featureClass);
            if (dialog == null)
                return false;
            dialog.Fids = fids;
            dialog.Show();
            return true;
        }

        public bool IsAdminPreview
        {
            get { return false; }
        }

        public Desktop.DocumentDesktop Desktop { get; } = new Desktop.DocumentDesktop();

        /// <summary>Releases the document's database connection.</summary>
        public void Dispose()
        {
            Connection.Dispose();
        }

        public Menus Menus { get; } = new Menus();

        public ToolBars ToolBars { get; } = new ToolBars();

        /// <summary>The document plug-ins loaded for this document, in load order.</summary>
        public IList<DocumentPlugIn> PlugIns { get; } = new List<DocumentPlugIn>();
    }
}
