using System;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using JetBrains.Annotations;
using Application = Autodesk.Map.IM.Forms.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Loader.Enterprise
{
    /// <summary>
    /// Extends the manager with drawings owned by an enterprise application. These drawings share
    /// the base map, but GetIDMDocument hides them and GetApplication uses the active one as a
    /// fallback.
    /// </summary>
    public class EnterpriseDocumentManager : IDMDocumentManager
    {
        bool disposed;
        /// <summary>
        /// At most one enterprise application is tracked at a time. Its handlers are attached when
        /// it becomes active and detached when another one is activated or it unloads.
        /// </summary>
        EnterpriseApplication activeEnterpriseApplication;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnterpriseDocumentManager"/> class.
        /// </summary>
        public EnterpriseDocumentManager()
        {
            // This is a static event, so the manager stays reachable until Dispose detaches it.
            Application.ApplicationActivated += EnterpriseApplicationActivated;
        }

        /// <summary>
        /// Gets the active enterprise application.
        /// </summary>
        [CanBeNull]
        public virtual Application EnterpriseApplication
        {
            get { return activeEnterpriseApplication; }
        }

        /// <summary>
        /// Adds the specified document to the enterprise application.
        /// </summary>
        /// <param name="enterpriseApplication">The enterprise application.</param>
        /// <param name="document">The document to be added.</param>
        public virtual void AddEnterpriseDocument([NotNull] EnterpriseApplication enterpriseApplication, [NotNull] Document document)
        {
            if (enterpriseApplication == null)
                throw new ArgumentNullException("enterpriseApplication");

            if (document == null)
                throw new ArgumentNullException("document");

            IDMDocument newIDMDocument = null;
            try
            {
                newIDMDocument = new IDMDocument(enterpriseApplication, document);
                AddIDMDocument(document.Database, newIDMDocument);
            }
            catch
            {
                if (newIDMDocument != null)
                    newIDMDocument.Dispose();
                throw;
            }
        }


        public override IDMDocument GetIDMDocument([CanBeNull] Document document)
        {
            IDMDocument idmDocument = base.GetIDMDocument(document);
            // Drawings owned by an enterprise application are reported as unmanaged here, so
            // callers of GetIDMDocument only see embedded-application drawings.
            if (!object.ReferenceEquals(null, idmDocument) && idmDocument.Application is EnterpriseApplication)
            {
                return null;
            }
            return idmDocument;
        }

        /// <summary>
        /// Removes the specified document from the enterprise application.
        /// </summary>
        /// <param name="enterpriseApplication">The enterprise application.</param>
        /// <param name="document">The document to be removed.</param>
        public virtual void RemoveEnterpriseDocument(EnterpriseApplication enterpriseApplication, Document document)
        {
            RemoveDocument(document);
        }

        /// <summary>
        /// Gets the application (if any) associated with a document.
        /// </summary>
        /// <param name="document">The AutoCAD DWG document.</param>        
        /// <returns>An enterprise application or null if no application is responsible for the specified document.</returns>
        [CanBeNull]
        public override Application GetApplication(Document document)
        {
            Application application = base.GetApplication(document);
            if (object.ReferenceEquals(null, application))
                application = this.activeEnterpriseApplication;

            return application;
        }

        /// <summary>
        /// Is raised when an embedded application is activated.
        /// </summary>
        /// <param name="sender">The embedded application.</param>
        /// <param name="e">The event arguments.</param>
        void EnterpriseApplicationActivated(object sender, ApplicationActivatedEventArgs e)
        {
            if (object.ReferenceEquals(null, e.ActiveApplication))
                return;

            EnterpriseApplication enterpriseApplication = e.ActiveApplication as EnterpriseApplication;
            if (!object.ReferenceEquals(null, enterpriseApplication))
            {
                // Handlers of the previously active enterprise application are detached before the
                // new one is tracked. Activating the same application again attaches nothing a
                // second time.
                if (!object.ReferenceEquals(null, activeEnterpriseApplication) && !activeEnterpriseApplication.Equals(enterpriseApplication))
                    RemoveEventHandler(activeEnterpriseApplication);

                if (object.ReferenceEquals(null, activeEnterpriseApplication) || !activeEnterpriseApplication.Equals(enterpriseApplication))
                {
                    this.activeEnterpriseApplication = enterpriseApplication;
                    enterpriseApplication.WorkspaceOpening += EnterpriseWorkspaceOpening;

                    IGraphicsGenerator generator = GetGraphicsGenerator(enterpriseApplication);
                    generator.Generated += GraphicsGeneratorGenerated;

                    IDocumentManager documentManager = GetDocumentManager(activeEnterpriseApplication);
                    documentManager.DocumentClosed += ManagerDocumentClosed;

                    activeEnterpriseApplication.Unload += EnterpriseApplicationUnload;
                }
            }
        }

        /// <summary>
        /// Is raised when an application is about to open a workspace.
        /// </summary>
        /// <param name="sender">The application.</param>
        /// <param name="e">The event arguments.</param>
        void EnterpriseWorkspaceOpening(object sender, EventArgs e)
        {
            // Template loading runs only when the active drawing belongs to a non-enterprise
            // application, because GetIDMDocument returns null for enterprise-owned drawings.
            if (!object.ReferenceEquals(null, GetIDMDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument)))
            {
                IGraphicsGenerator generator = GetGraphicsGenerator(activeEnterpriseApplication);
                // Extension may not be set yet (extension is set in cutom workspace)
                if (generator.Settings.DrawingOptions != Display.Settings.DrawingOptionsTypes.NotSaved)
                    generator.GetTemplateAcadDocument();
            }
        }

        /// <summary>
        /// Is raised when an application is about to unload.
        /// </summary>
        /// <param name="sender">An enterprise application.</param>
        /// <param name="e">The event arguments.</param>
        void EnterpriseApplicationUnload(object sender, EventArgs e)
        {
            EnterpriseApplication enterpriseApplication = sender as EnterpriseApplication;
            if (!object.ReferenceEquals(null, enterpriseApplication))
            {
                RemoveEventHandler(activeEnterpriseApplication);

                // ManagedDocuments returns a copy, so removing entries inside this loop does not
                // disturb the iteration.
                foreach (IDMDocument document in this.ManagedDocuments)
                {
                    if (document.Application.Equals(enterpriseApplication))
                    {
                        RemoveDocument(document.AutoCADDocument);
                    }
                }

                // The active reference is cleared only when the unloading application is the
                // active one.
                if (activeEnterpriseApplication.Equals(enterpriseApplication))
                {
                    activeEnterpriseApplication = null;
                }
            }
        }

        /// <summary>
        /// Is raised when a graphics generator has generated graphics.
        /// </summary>
        /// <param name="sender">The generator.</param>
        /// <param name="e">The event arguments.</param>
        void GraphicsGeneratorGenerated(object sender, GraphicsGeneratorEventArgs e)
        {
            IGraphicsGenerator generator = (IGraphicsGenerator)sender;
            IDocumentManager documentManager = generator.DocumentManager;

            foreach (IDocument document in documentManager.GetAssociatedDocuments(e.DisplayModel))
            {
                IMapDocument mapDocument = (IMapDocument)document;
                
                Application associatedApplication = base.GetApplication(mapDocument.AutoCadDocument);

                // Only drawings not yet in the map are added, and they go to the active
                // enterprise application.
                if (object.ReferenceEquals(null, associatedApplication) && !object.ReferenceEquals(null, activeEnterpriseApplication))
                {
                    AddEnterpriseDocument(activeEnterpriseApplication, mapDocument.AutoCadDocument);
                }
            }
        }

        /// <summary>
        /// Is raised when a document is being closed.
        /// </summary>
        /// <param name="sender">The document manager raising the event.</param>
        /// <param name="e">The event arguments.</param>
        void ManagerDocumentClosed(object sender, DocumentManagerEventArgs e)
        {
            // The closed drawing is removed whichever application owned it.
            this.RemoveEnterpriseDocument(activeEnterpriseApplication, e.Document.AutoCadDocument);
        }

        /// <summary>
        /// Removes the associated event handlers from an embedded application.
        /// </summary>
        /// <param name="enterpriseApplication">An enterprise application</param>
        private void RemoveEventHandler(EnterpriseApplication enterpriseApplication)
        {
            enterpriseApplication.WorkspaceOpening -= EnterpriseWorkspaceOpening;

            IDocumentManager documentManager = GetDocumentManager(enterpriseApplication);
            documentManager.DocumentClosed -= ManagerDocumentClosed;

            IGraphicsGenerator generator = GetGraphicsGenerator(enterpriseApplication);
            generator.Generated -= GraphicsGeneratorGenerated;

            enterpriseApplication.Unload -= EnterpriseApplicationUnload;
        }

        /// <summary>
        /// Gets the document manager associated with an enterprise application.
        /// </summary>
        /// <param name="application">An enterprise application.</param>
        /// <returns>An instance of of a document manager.</returns>
        IDocumentManager GetDocumentManager(Application application)
        {
            // Both service lookups throw instead of returning null, so the handlers that use them
            // need the service registered in every activated application.
            IDocumentManager documentManager = application.Services.GetService<IDocumentManager>();
            if (object.ReferenceEquals(null, documentManager))
                throw new InvalidOperationException("Document manager not registered.");

            return documentManager;
        }

        /// <summary>
        /// Gets the graphics generator associated with an enterprise application.
        /// </summary>
        /// <param name="application">An enterprise application.</param>
        /// <returns>An instance of of a graphics generator.</returns>
        IGraphicsGenerator GetGraphicsGenerator(Application application)
        {
            IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
            if (object.ReferenceEquals(null, generator))
                throw new InvalidOperationException("Graphics generator not registered.");
            return generator;
        }

        /// <summary>
        /// Relases all resources held by the object.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // The static event is detached only on explicit Dispose; the finalizer
                        // path leaves it attached.
                        Application.ApplicationActivated -= EnterpriseApplicationActivated;
                        if (!object.ReferenceEquals(null, activeEnterpriseApplication))
                        {
                            RemoveEventHandler(activeEnterpriseApplication);
                            activeEnterpriseApplication = null;
                        }
                    }

                    //disposed on all managed and unmanaged resources
                    disposed = true;
                }
                finally
                {
                    // Base disposal runs in finally, so the IDM documents are disposed even if
                    // detaching fails.
                    base.Dispose(disposing);
                }
            }
        }
    }
}
