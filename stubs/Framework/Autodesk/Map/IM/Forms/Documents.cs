// Stand-in for the framework's open documents of an application (real start code): check-in, open with the document plug-ins, close.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Forms
{
    public class Documents : IEnumerable<Document>
    {
        private readonly Application application;
        private readonly List<Document> documents = new List<Document>();
        private readonly List<Document> opened = new List<Document>();

        internal Documents(Application application)
        {
            this.application = application;
        }

        private Document active;

        /// <summary>
        /// The document opened last and not closed since, or the one made active; the document left raises its
        /// DeActivated event, the newly active one its Activated event.
        /// </summary>
        public Document Active
        {
            get { return active; }
            set
            {
                if (ReferenceEquals(active, value)) return;
                Document left = active;
                active = value;
                left?.RaiseDeActivated();
                value?.RaiseActivated();
            }
        }

        public int Count
        {
            get { return documents.Count; }
        }

        /// <summary>Takes a document that the system connection has registered into the application.</summary>
        public Document CheckIn(string name)
        {
            Data.Sys.Document sysDocument = application.Connection.Documents[name];
            if (sysDocument == null)
                throw new ArgumentException("No document named '" + name + "' is registered.", nameof(name));
            Document document = Find(name) ?? new Document(application, sysDocument);
            if (!documents.Contains(document))
                documents.Add(document);
            if (!application.Connection.WorkspaceDocumentList.Contains(new Guid(sysDocument.Id)))
                application.Connection.WorkspaceDocumentList.Add(new Guid(sysDocument.Id));
            return document;
        }

        /// <summary>Checks the document in, reporting on <paramref name="status"/>.</summary>
        public Document CheckIn(string name, Data.Util.IStatusDisplay status)
        {
            Document document = CheckIn(name);
            if (status != null) status.Value = status.Maximum;
            return document;
        }

        /// <summary>Opens the document, reporting on <paramref name="status"/>.</summary>
        public Document Open(string name, Data.Util.IStatusDisplay status)
        {
            Document document = Open(name);
            if (status != null) status.Value = status.Maximum;
            return document;
        }

        /// <summary>
        /// Opens the database of a checked-in document, makes it the active one and loads the
        /// document plug-ins that serve it (PreLoad, Load, InitMenus, InitToolBars, InitComplete), then its fly-ins.
        /// </summary>
        public Document Open(string name)
        {
            Document document = Find(name);
            if (document == null)
                throw new ArgumentException("The document '" + name + "' is not checked in.", nameof(name));
            if (opened.Contains(document))
                return document;
            document.Connection.Open();
            opened.Add(document);
            Active = document;
            List<DocumentPlugIn> plugIns = application.CreatePlugIns<DocumentPlugIn>(p => p.Document = document)
                .Where(p => p.IsPlugInAvailable).ToList();
            Application.RunStep(plugIns, p => p.OnPreLoad(document, EventArgs.Empty));
            Application.RunStep(plugIns, p => p.OnLoad(document, EventArgs.Empty));
            Application.RunStep(plugIns, p => p.OnInitMenus(document, new Events.MenusEventArgs(document.Menus)));
            Application.RunStep(plugIns, p => p.OnInitToolBars(document, new Events.ToolBarsEventArgs(document.ToolBars)));
            Application.RunStep(plugIns, p => p.OnInitComplete(document, EventArgs.Empty));
            foreach (DocumentPlugIn plugIn in plugIns)
                document.PlugIns.Add(plugIn);
            application.LoadFlyIns(document);
            application.RaiseWorkspaceOpened();
            return document;
        }

        /// <summary>Unloads the document's plug-ins (last loaded first) and closes its database.</summary>
        public void Close(string name)
        {
            Document document = Find(name);
            if (document == null || !opened.Remove(document))
                return;
            Application.UnloadFlyIns(document);
            var reversed = document.PlugIns.Reverse().ToList();
            Application.RunStep(reversed, p => p.OnUnload(document, EventArgs.Empty));
            document.PlugIns.Clear();
            document.Connection.Close();
            if (Active == document)
                Active = opened.LastOrDefault();
        }

        /// <summary>Closes the document if open and takes it out of the application and the workspace.</summary>
        public void CheckOut(string name)
        {
            Close(name);
            Document document = Find(name);
            if (document != null)
                documents.Remove(document);
            Data.Sys.Document sysDocument = application.Connection.Documents[name];
            if (sysDocument != null)
                application.Connection.WorkspaceDocumentList.Remove(new Guid(sysDocument.Id));
        }

        private Document Find(string name)
        {
            return documents.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<Document> GetEnumerator() => documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
