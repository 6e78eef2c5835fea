namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Windows;

    using Autodesk.Map.IM.Collections.Generic;
    using Autodesk.Map.IM.Display;
    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
    using Autodesk.Map.IM.Display.Settings;
    using Autodesk.Map.IM.Forms;
    using Autodesk.Map.IM.Services;

    using JetBrains.Annotations;

    using DisplaySettingsProperties = Settings.Properties.Resources;
    using AcApDocument = Autodesk.AutoCAD.ApplicationServices.Document;
    using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    using ManagedWinapi;
    using ManagedWinapi.Windows;

    /// <summary>
    /// This class contains methods for working with document windows.
    /// </summary>
    internal class DocumentManager : IMapDocumentManager
    {
        /// <summary>
        /// Event fired when a map document is activated.
        /// </summary>
        private EventHandler<DocumentManagerEventArgs> documentActivated;

        /// <summary>
        /// Event fired when a map document is created.
        /// </summary>
        private EventHandler<DocumentManagerEventArgs> documentCreated;

        /// <summary>
        /// Event fired when a map document is closed.
        /// </summary>
        private EventHandler<DocumentManagerEventArgs> documentClosed;

        /// <summary>
        /// The <see cref="Autodesk.Map.IM.Forms.Application"/> by which this service is managed.
        /// </summary>
        private readonly Autodesk.Map.IM.Forms.Application application;

        /// <summary>
        /// Indicates whether the event handlers registered on main application window
        /// and on <see cref="DocumentCollection"/> are unregistered.
        /// </summary>
        private bool eventsRegistered;

        /// <summary>
        /// All documents that are managed by this service. The key represents the <see cref="IDisplayModelMap"/> associated
        /// with the document.
        /// </summary>
        private IDictionary<IDisplayModelMap, IDocument> managedDocuments;

        /// <summary>
        /// Contains a list of docuents that were created in the last graphics generation
        /// </summary>
        private IList<IDocument> documentsCreatedOnPreviousGenerateGraphic = new List<IDocument>();

        /// <summary>
        /// Holds the workspace where the file structures are located.
        /// </summary>
        private string workspace = String.Empty;

        /// <summary>
        /// AutoCAD MDIClient window
        /// </summary>
        private ManagedWinapi.Windows.SystemWindow mdiClientSystemWindow = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentManager"/> class.
        /// </summary>
        /// <param name="application">The <see cref="Autodesk.Map.IM.Forms.Application"/> by which this service will be managed.</param>
        public DocumentManager([NotNull] Autodesk.Map.IM.Forms.Application application)
        {
            if (object.ReferenceEquals(null, application))
            {
                throw new ArgumentNullException("application");
            }

            this.application = application;
            managedDocuments = new Dictionary<IDisplayModelMap, IDocument>();

            // Done to locate the MDI client and calculate appropriate positions for the documents. This is only done once when
            // the graphics generator service is being registered
            ManagedWinapi.Windows.SystemWindow AutodeskMainWindow = null;
            // The main window is matched by handle among top-level windows. The MDIClient child
            // found below is the Win32 client area that hosts the drawing windows, and positions
            // are computed against it.
            IntPtr acadMainWindowHandle = AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;

            // By default, we need to calculate AutoCAD's MDIClient window rectangle, and then compensate by the Graphic Generator's
            // window
            foreach (SystemWindow window in SystemWindow.AllToplevelWindows)
            {
                if (window.HWnd == acadMainWindowHandle) 
                {
                    AutodeskMainWindow = window;
                    break;
                }
            }

            if (AutodeskMainWindow != null)
            {
                foreach (SystemWindow window in AutodeskMainWindow.AllChildWindows)
                {
                    // The first MDIClient found among the descendants is kept.
                    if (window.ClassName.Equals("MDIClient")) 
                    {
                       mdiClientSystemWindow = window;
                       break;
                    }
                }

                if (mdiClientSystemWindow == null)
                {
                    throw new GraphicsGenerationException(Properties.Resources.ExceptionMDIClientCannotBeLocated);
                }
            }
            else
            {
                throw new GraphicsGenerationException(Properties.Resources.ExceptionAutoCADMainWindowCannotBeLocated);
            }

            // Handlers are attached only after both windows were found. A constructor that throws
            // therefore leaves no AutoCAD handlers behind.
            eventsRegistered = true;
            AcadApplication.DocumentManager.DocumentToBeDestroyed += OnDocumentToBeDestroyed;
            AcadApplication.DocumentManager.DocumentToBeActivated += OnDocumentToBeActivated;
            AcadApplication.DocumentManager.DocumentToBeDeactivated += OnDocumentToBeDeactivated;
        }

        #region Public Methods and properties

        /// <summary>
        /// Gets the number of documents managed by this service.
        /// </summary>
        /// <value>The number of documents managed by this service.</value>
        public int Count
        {
            get
            {
                return managedDocuments.Count;
            }
        }

        /// <summary>
        /// Gets the documents managed by this service.
        /// </summary>
        /// <value>The documents managed by this service.</value>
        public ICollection<IDocument> ManagedDocuments
        {
            get
            {
                // This is a live view of the dictionary values. Enumerating it while documents are
                // added or removed throws.
                return managedDocuments.Values;
            }
        }

        /// <summary>
        /// Gets or sets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        public string Workspace
        {
            get
            {
                return workspace;
            }

            set
            {
                workspace = value;
            }
        }

        /// <summary>
        /// Adds the specified document to the document manager.
        /// If the document display model map is associated already with an existing document, this method will do nothing,
        /// except if the both documents are AutoCAD documents, in which case the previous existing associated document
        /// will be reused.
        /// </summary>
        /// <param name="document">The document to be added.</param>
        public void AddDocument([NotNull] IDocument document)
        {
            AddDocument(document, false, false);
        }

        /// <summary>
        /// Gets the associated document.
        /// </summary>
        /// <param name="displayModelMap">The display model map that the document is associated with.</param>
        /// <returns>Returns the document associated with the display model map. If no document is associated with the 
        /// specified display model map, this method returns null.</returns>
        public IDocument GetAssociatedDocument([NotNull]
        IDisplayModelMap displayModelMap)
        {
            if (null == displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }

            IDocument document;
            // TryGetValue uses the dictionary's key equality. When that fails, the maps are
            // compared by ResourceId with ordinal string equality, and the first match in
            // enumeration order wins. The other GetAssociatedDocuments overload uses
            // ResourceIdComparer instead.
            if (!managedDocuments.TryGetValue(displayModelMap, out document))
            {
                // in case the reference is not the same, we will check if they are equal as we get the opportunity to verify the maps through the ResourceId
                foreach (KeyValuePair<IDisplayModelMap, IDocument> kvp in managedDocuments)
                {
                    if (kvp.Key.ResourceId == displayModelMap.ResourceId)
                    {
                        return kvp.Value;
                    }
                }

                return null;
            }
            else
            {
                return document;
            }
        }

        /// <summary>
        /// Gets the associated documents.
        /// </summary>
        /// <param name="displayModel">The display model containing the maps to query associations for.</param>
        /// <returns>If there are no associations, this method return an empty list.</returns>
        public IList<IDocument> GetAssociatedDocuments([NotNull] IDisplayModel displayModel)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            // The count is only a capacity hint. Maps without a document are left out, and the
            // order follows Maps.
            IList<IDocument> documents = new List<IDocument>(displayModel.Maps.Count);

            IDocument document;
            foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
            {
                document = GetAssociatedDocument(displayModelMap);

                if (document != null)
                {
                    documents.Add(document);
                }
            }

            return documents;
        }

        /// <summary>
        /// Gets the associated documents.
        /// </summary>
        /// <param name="displayModelMapResourceIds">the ResourceIds for each displaymodelmaps.</param>
        /// <returns>If there are no associations, this method return an empty list.</returns>
        public IList<IDocument> GetAssociatedDocuments([NotNull] IEnumerable<string> displayModelMapResourceIds)
        {
            if (null == displayModelMapResourceIds)
            {
                throw new ArgumentNullException("displayModelMapResourceIds");
            }

            // Ids are matched with ResourceIdComparer, and each id is stored once however often it
            // is passed.
            var idsCollection = new global::Autodesk.Map.IM.Collections.Generic.HashSet<string>(ResourceIdComparer.Instance);
            foreach (string resourceId in displayModelMapResourceIds)
            {
                // A null or empty id rejects the whole call before any document is looked at. An
                // empty sequence yields an empty list.
                if (string.IsNullOrEmpty(resourceId))
                {
                    throw new ArgumentException("The collection must neither contain null references nor empty strings", "displayModelMapResourceIds");
                }

                idsCollection.Put(resourceId);
            }

            List<IDocument> documents = new List<IDocument>();

            IMapDocument mapDocument;
            IDisplayModelMap displayModelMap;
            string resourceId2;
            foreach (IDocument document in this.ManagedDocuments)
            {
                // Documents that are not map documents, that have no map, or whose map has no
                // ResourceId are never returned. Results follow managedDocuments order, not the
                // order of the ids.
                mapDocument = document as IMapDocument;
                if (mapDocument != null)
                {
                    displayModelMap = mapDocument.DisplayModelMap;
                    if (displayModelMap != null)
                    {
                        resourceId2 = mapDocument.DisplayModelMap.ResourceId;
                        if (!string.IsNullOrEmpty(resourceId2))
                        {
                            if (idsCollection.Contains(resourceId2))
                            {
                                documents.Add(document);
                            }
                        }
                    }
                }
            }

            return documents;
        }

        /// <summary>
        /// Sets the document window position and size according to the window status setting of the specified map and based on the available desktop space in the current desktop.
        /// </summary>
        /// <param name="displayModelMap">The display model map holding the window positioning information for the associated document.</param>
        /// <returns><see langword="true"/> if the document window position and size was changed, <see langword="false"/> otherwise.</returns>
        public bool PlaceDocument([NotNull]
        IDisplayModelMap displayModelMap)
        {
            if (null == displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }

            // always use the current
            Rectangle currentBounds = this.CurrentMdiClientWindowRectangle;
            IDocument document = GetAssociatedDocument(displayModelMap);
            if (document != null)
            {
                // Set defaults if necessary
                if (displayModelMap.Definition.WindowStatus == null)
                {
                    displayModelMap.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
                }

                document.WindowState = displayModelMap.Definition.WindowStatus.WindowState;

                // A maximized window keeps AutoCAD's layout. Left, Top, Width and Height are
                // applied relative to the MDI client rectangle only in the other states.
                if (document.WindowState != WindowStatusTypeWindowState.Maximized)
                {
                    // calculate proportional position based on desktop's *usable* dimensions
                    document.SetPosition(displayModelMap.Definition.WindowStatus.Left, displayModelMap.Definition.WindowStatus.Top, currentBounds);

                    // calculate proportional size based on desktop's *usable* dimensions
                    document.SetSize(displayModelMap.Definition.WindowStatus.Width, displayModelMap.Definition.WindowStatus.Height, currentBounds);
                }

                IMapDocument mapDocument = document as IMapDocument;
                if (mapDocument != null && null != mapDocument.AutoCadDocument)
                {
                    SetMapNameInDocumentWindowTitleBar(mapDocument.AutoCadDocument);
                }

                // True means a document was found. It does not report whether the position or size
                // took effect.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the window position and size of all the document windows associated with the specified display model based on their window status setting and the available desktop space in the current desktop.
        /// </summary>
        /// <param name="displayModel">The display model holding the window status information of the document windows to be positioned and resized.</param>
        /// <returns><see langword="true"/> if all document windows were positioned and resized correctly, <see langword="false"/> otherwise.</returns>
        public bool PlaceDocuments([NotNull]
        IDisplayModel displayModel)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            bool succeeded = true;
            foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
            {
                // &= does not short-circuit, so every map is placed even after one returns false.
                succeeded &= PlaceDocument(displayModelMap);
            }

            return succeeded;
        }

        /// <summary>
        /// Initializes a group of document windows and associate them with the display model.
        /// </summary>
        /// <param name="displayModel">Display model to associate with the document windows.</param>
        /// <param name="reuseExistingWindows">Indicates whether or not existing windows should be re-used.
        /// If so, and there are existing windows, these would be re-used - matching their ordinal
        /// number in the parent collection against the ordinal number of the specified display model map.
        /// If they weren't existing they would be created.
        /// </param>
        /// <param name="askForUserConfirmation">If set to <c>true</c>, and there are documents associated with the display model,
        /// the user will be prompted to confirm closing each associated document.
        /// </param>
        /// <returns>
        /// The collection of initialized documents.
        /// </returns>
        public IList<IDocument> InitializeDocuments([NotNull]
        IDisplayModel displayModel, bool reuseExistingWindows, bool askForUserConfirmation)
        {
            if (reuseExistingWindows)
            {
                return InitializeDocuments(displayModel, DrawingOptionsTypes.ReuseExistingOpenMaps);
            }
            else
            {
                return InitializeDocuments(displayModel, DrawingOptionsTypes.KeepExistingOpenMaps);
            }
        }

        /// <summary>
        /// Initializes the associated documents.
        /// </summary>
        /// <param name="displayModel">Display model to associate with the document windows.</param>
        /// <param name="drawingOptions">Options how graphics should be generated</param>
        /// <returns>The documents initialized</returns>
        public IList<IDocument> InitializeDocuments([NotNull] IDisplayModel displayModel, DrawingOptionsTypes drawingOptions)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            // An empty model is rejected here, which AssembleDrawingPool relies on when it uses
            // Maps[0].
            if (displayModel.Maps.Count == 0)
            {
                throw new ArgumentException("Invalid Display Model");
            }

            IList<IDocument> pool = AssembleDrawingPool(displayModel, drawingOptions);

            // Pool entries are paired with maps by position. For example, three maps and a pool of
            // two reuse the two pooled drawings for Maps[0] and Maps[1], and create a new document
            // for Maps[2]. Pool order follows AutoCAD's document collection, not the maps.
            IEnumerator<IDocument> itPool = pool.GetEnumerator();

            // try creating and initialize all of them.
            foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
            {
                // try to reuse it
                bool currentExists = itPool.MoveNext();
                if (currentExists)
                {
                    // The cast holds because the pool is filled only from managed map documents
                    // and new MapDocument instances.
                    IMapDocument currDoc = (IMapDocument)itPool.Current;

                    AcApDocument acadDocument = currDoc.AutoCadDocument;
                    if (acadDocument != null)
                    {
                        // pass existing acad document to the constructor as this will bypass the creation of an acad document
                        IDocument document = DocumentFactory.CreateForExistingAutoCADDocument(this.GraphicsGenerator, acadDocument, displayModelMap, this.CurrentMdiClientWindowRectangle, this.workspace, false);
                        AddDocument(document, true, true);
                    }
                    else
                    {
                        // for removed or failed maps, create a new one
                        IDocument newDocument = DocumentFactory.Create(this.GraphicsGenerator, displayModelMap, this.workspace);
                        // The event is raised before AddDocument and PlaceDocument, so handlers
                        // see the document before it is managed, positioned or titled.
                        this.FireDocumentCreated((IMapDocument)newDocument);
                        AddDocument(newDocument, true, false);
                    }
                }
                else
                {
                    // no more documents from the previous pool? use what is the common pool now
                    IDocument document = DocumentFactory.Create(this.GraphicsGenerator, displayModelMap, this.workspace);
                    this.FireDocumentCreated((IMapDocument)document);
                    AddDocument(document, true, false);
                }

                // Request repositioning of window
                PlaceDocument(displayModelMap);
            }

            // The result comes from the associations rather than the local variables, so it is in
            // Maps order and contains only maps that ended up with a document.
            return GetAssociatedDocuments(displayModel);
        }

        /// <summary>
        /// Sets references to the managed libraries on the UserDataCollection of the AutoCAD documents of the specified display model.
        /// This method is supposed to be used after a design event, like for example after registering a new data source.
        /// </summary>
        /// <param name="displayModel">The display model holding the AutoCAD documents that will be validated.</param>
        public void AddDocumentsUserData([NotNull]
        IDisplayModel displayModel)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            IMapDocument mapDocument;
            foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
            {
                // should the conversion to IMapDocument fail, GetAssociatedDocument(displayModelMap)
                // still won't be null, as we create and initialize a SheetDocument object, which implements IDocument
                mapDocument = GetAssociatedDocument(displayModelMap) as IMapDocument;
                if (mapDocument != null)
                {
                    mapDocument.AddUserDataToAutoCADDocument();
                }
            }
        }

        /// <summary>
        /// Checks if the layer synchronization information on the AutoCAD documents that correspond to the maps of the specified display model is valid. If it isn't, the layer synchronization
        /// information is updated.
        /// This method is supposed to be used after a design event, like for example after modifying the resource id or resource type of a layer definition resource.
        /// </summary>
        /// <param name="newDisplayModel">The display model holding the AutoCAD documents and layers that will be validated.</param>
        public void UpdateLayerSynchronizationInfo([NotNull]
        IDisplayModel newDisplayModel)
        {
            if (null == newDisplayModel)
            {
                throw new ArgumentNullException("newDisplayModel");
            }

            IMapDocument mapDocument;
            HashMap<string, string> layersMapping;
            foreach (IDisplayModelMap displayModelMap in newDisplayModel.Maps)
            {
                // should the conversion to IMapDocument fail, GetAssociatedDocument(displayModelMap)
                // still won't be null, as we create and initialize a SheetDocument object, which implements IDocument
                mapDocument = GetAssociatedDocument(displayModelMap) as IMapDocument;
                if (mapDocument != null && mapDocument.AutoCadDocument != null)
                {
                    // The layer mapping lives in the drawing's UserData. Without it, the drawing
                    // is left unchanged.
                    layersMapping = mapDocument.AutoCadDocument.UserData["DisplayModelMapLayerMapping"] as HashMap<string, string>;
                    if (layersMapping != null)
                    {
                        foreach (IDisplayModelMapLayer displayModelMapLayer in displayModelMap.Layers)
                        {
                            // check if the corresponding layer on the document is null
                            if (displayModelMapLayer.MapLayerResourceId != null)
                            {
                                // point the layer mapping to the correct layer.
                                layersMapping[displayModelMapLayer.MapLayerResourceId] = displayModelMapLayer.ResourceId;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the associated document.
        /// </summary>
        /// <param name="displayModelMap">The display model map.</param>
        /// <param name="askForUserConfirmation">If set to <c>true</c>, and the document has unsaved altered data, the user will be
        /// prompted to confirm closing this document.</param>
        /// <returns>
        /// <c>True</c> if there are no unsaved changes, or there are any, but the user has confirmed lossing those and
        /// proceeding with closing this document; <c>otherwise</c>.
        /// </returns>
        public bool CloseAssociatedDocument([NotNull] IDisplayModelMap displayModelMap, bool askForUserConfirmation)
        {
            if (null == displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }

            IDocument document = GetAssociatedDocument(displayModelMap);
            // A document that declines to close stays managed, and the method returns false.
            if (document != null && document.Close(askForUserConfirmation))
            {
                managedDocuments.Remove(displayModelMap);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Closes the associated documents.
        /// </summary>
        /// <param name="displayModel">The display model.</param>
        /// <param name="askForUserConfirmation">If set to <c>true</c>, and a document has unsaved altered data, the user will be
        /// prompted to confirm closing this document.</param>
        /// <returns>
        /// <c>True</c> if there are no documents with unsaved changes, or there are any, but the user has confirmed lossing those and
        /// proceeding with closing each document; <c>otherwise</c>.
        /// </returns>
        public bool CloseAssociatedDocuments([NotNull]
        IDisplayModel displayModel, bool askForUserConfirmation)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            bool succeeded = true;
            foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
            {
                // Every map is attempted, so one refusal does not stop the others from closing.
                succeeded &= CloseAssociatedDocument(displayModelMap, askForUserConfirmation);
            }

            return succeeded;
        }

        /// <summary>
        /// Closes all documents.
        /// </summary>
        /// <param name="askForUserConfirmation">If set to <c>true</c>, and a document has unsaved altered data, the user will be
        /// prompted to confirm closing this document.</param>
        /// <returns>
        /// <c>True</c> if there are no documents with unsaved changes, or there are any, but the user has confirmed lossing those and
        /// proceeding with closing each document; <c>otherwise</c>.
        /// </returns>
        public bool CloseAllDocuments(bool askForUserConfirmation)
        {
            // avoid modifying the collection being iterated through
            IDocument[] documents = new IDocument[Count];
            managedDocuments.Values.CopyTo(documents, 0);

            // iterate through the array and close the corresponding document, if isn't closed already
            bool result;
            foreach (IDocument document in documents)
            {
                result = document.Close(askForUserConfirmation);
                if (result)
                {
                    // Removal by document.DisplayModelMap matches the key that AddDocument stored.
                    managedDocuments.Remove(document.DisplayModelMap);
                }
            }

            // True only when every document closed. Documents that refused stay managed.
            return managedDocuments.Count == 0;
        }

        /// <summary>
        /// Detaches the documents of a given DisplayModel.
        /// </summary>
        /// <param name="displayModel">Display model to detach the documents of.</param>
        /// <returns>True if the operation has succeeded.</returns>
        public bool DetachDisplayModelDocuments([NotNull]
        IDisplayModel displayModel)
        {
            if (null == displayModel)
            {
                throw new ArgumentNullException("displayModel");
            }

            // A model without maps reports failure rather than success.
            bool detachingStatus = displayModel.Maps.Count > 0;
            if (detachingStatus)
            {
                bool status = true;
                foreach (IDisplayModelMap displayModelMap in displayModel.Maps)
                {
                    // Detaching
                    IDocument document = this.GetAssociatedDocument(displayModelMap);
                    // A detached document stays reachable through the previous-generation list, so
                    // closing its drawing still raises DocumentClosed and KeepExistingOpenMaps can
                    // still close it.
                    documentsCreatedOnPreviousGenerateGraphic.Add(document);

                    // If only one detaching fails return false
                    status &= this.managedDocuments.Remove(displayModelMap);
                }

                return status;
            }

            return false;
        }

        /// <summary>
        /// Writes the message in a active document. If no documents are active this is a no-op.
        /// </summary>
        /// <param name="message">The message to be written.</param>
        public void WriteMessage(string message)
        {
            // Null and empty messages are ignored, and nothing is written when no drawing is
            // active.
            if (String.IsNullOrEmpty(message))
            {
                return;
            }

            AcApDocument activeAcApDocument = AcadApplication.DocumentManager.MdiActiveDocument;
            if (null != activeAcApDocument)
            {
                activeAcApDocument.Editor.WriteMessage(message);
            }
        }

        /// <summary>
        /// Gets the document (if there is one) associated with the specified AutoCAD document.
        /// </summary>
        /// <param name="acadDocument">The AutoCAD document associated with the returned document.</param>
        /// <returns>
        /// The document associated with the specified AutoCAD document.
        /// </returns>
        public IMapDocument GetAssociatedMapDocument([NotNull]
        AcApDocument acadDocument)
        {
            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            // Detached documents from the previous generation are searched too, not only managed
            // ones.
            return GetMapDocumentWithSpecificAcadDocumentFromAllLists(acadDocument);
        }

        #endregion

        #region Event Membership and Invocation

        /// <summary>
        /// Occurs when a map document window is activated.
        /// </summary>
        /// <remarks>
        /// The event sender will be the document manager.
        /// </remarks>
        public event EventHandler<DocumentManagerEventArgs> DocumentActivated
        {
            add
            {
                documentActivated += value;
            }

            remove
            {
                documentActivated -= value;
            }
        }

        /// <summary>
        /// Occurs when a map document window is being created.
        /// </summary>
        /// <remarks>
        /// The event sender will be the document manager.
        /// </remarks>
        public event EventHandler<DocumentManagerEventArgs> DocumentCreated
        {
            add
            {
                documentCreated += value;
            }

            remove
            {
                documentCreated -= value;
            }
        }

        /// <summary>
        /// Occurs when a map document window is closed.
        /// </summary>
        /// <remarks>
        /// The event sender will be the document manager.
        /// </remarks>
        public event EventHandler<DocumentManagerEventArgs> DocumentClosed
        {
            add
            {
                documentClosed += value;
            }

            remove
            {
                documentClosed -= value;
            }
        }

        /// <summary>
        /// Called when document window is about to be destroyed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnDocumentToBeDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            IMapDocument documentWithDestro =
               GetMapDocumentWithSpecificAcadDocumentFromAllLists(e.Document);
            // The same AutoCAD drawing can back several map documents across managedDocuments and
            // the previous-generation list, so the lookup is repeated. Each pass detaches the
            // found document with documentWillBeDestroyed set, which takes it out of
            // managedDocuments and out of the previous-generation list. The loop relies on that
            // removal for the next lookup to find a different document, or null.
            while (documentWithDestro != null)
            {
                if (documentClosed != null)
                {
                    DocumentManagerEventArgs eventArgs = new DocumentManagerEventArgs(documentWithDestro);

                    // invoke the event in sync
                    documentClosed(this, eventArgs);
                }

                DetachDocument(
                    documentWithDestro
                    , true);

                documentWithDestro =
                    GetMapDocumentWithSpecificAcadDocumentFromAllLists(e.Document);
            }
        }

        /// <summary>
        /// Called when a document window becomes active.
        /// </summary>
        /// <remarks>
        /// This won't work if we detach the acad document with every graphics generation, so that AutoCAD doesn't
        /// convert the IDocument to MapDocument. Also, AutoCAD first converts the IMapDocument to a new MapDocument object, before
        /// calling this event handler, thus losing the document manager data (ResourceId, DisplayModelMap) that we registered
        /// at document creation on the MapDocument isntance.
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnDocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            IMapDocument document = GetMapDocumentWithSpecificAcadDocument(e.Document);
            if (document != null && documentActivated != null)
            {
                DocumentManagerEventArgs eventArgs = new DocumentManagerEventArgs(document);

                // invoke the event in sync
                documentActivated(this, eventArgs);
            }
        }

        /// <summary>
        /// Called when a document window will become active.
        /// </summary>
        /// <remarks>
        /// There is no event serving this purpose, however we have found that adding an event listener to the
        /// DocumentToBeActivated event provides us this exact functionality.
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnDocumentToBeActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            // Set titlebar text with display model map name
            if (null != e.Document)
            {
                SetMapNameInDocumentWindowTitleBar(e.Document);
            }
        }

        /// <summary>
        /// Called when a document window will no longer be active.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnDocumentToBeDeactivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            // Set titlebar text with display model map name.
            SetMapNameInDocumentWindowTitleBar(e.Document);
        }

        /// <summary>
        /// Invokes the <see cref="DocumentCreated"/> event
        /// </summary>
        /// <param name="newDocument">The new document.</param>
        private void FireDocumentCreated(IMapDocument newDocument)
        {
            if (documentCreated != null)
            {
                // setup event arguments
                DocumentManagerEventArgs eventArgs = new DocumentManagerEventArgs(newDocument);

                // invoke the event
                documentCreated(this, eventArgs);
            }
        }

        #endregion

        #region IService Members

        ///<summary>
        /// Determines whether this <see cref="IService"/> is compatible with the specified service.
        ///</summary>
        ///<param name="service">The service to determine compatibility with. Typically this argument should not be null.</param>
        ///<returns>
        /// <see langword="true"/> if this instance is compatible with the specified service; otherwise, <see langword="false"/>.
        ///</returns>
        public bool IsCompatible(IService service)
        {
            // Any IMapDocumentManager is treated as compatible, not only this class.
            return service is IMapDocumentManager;
        }

        /// <summary>
        /// Every service must assign its external dependencies during registration inside this method using the passed <see cref="IServicesProvider"/>.
        /// </summary>
        public void RegisterRequiredServices()
        {
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="DocumentManager"/>.
        /// </summary>
        /// <remarks>
        /// This method calls <see cref="Dispose(bool)"/>, passing <see langword="true"/>.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources held by
        /// this <see cref="DocumentManager"/> instance.
        /// </summary>
        /// <param name="disposing">
        /// Should be <see langword="true"/> if the resources should be disposed
        /// synchronously. If <see langword="false"/>, pending operations are not canceled, the dispose operation will
        /// wait for them to complete.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes unsubscription happen once, so a second Dispose does nothing. Only
            // the disposing path detaches the handlers.
            if (disposing && eventsRegistered)
            {
                AcadApplication.DocumentManager.DocumentToBeDestroyed -= OnDocumentToBeDestroyed;
                AcadApplication.DocumentManager.DocumentToBeActivated -= OnDocumentToBeActivated;
                AcadApplication.DocumentManager.DocumentToBeDeactivated -= OnDocumentToBeDeactivated;
                eventsRegistered = false;
            }
        }

        #endregion

        #region Private helper members

        /// <summary>
        /// Gets the current mdi client window rectangle.
        /// </summary>
        /// <value>The current mdi client window rectangle.</value>
        public Rectangle CurrentMdiClientWindowRectangle
        {
            get
            {
                // The constructor either sets this window or throws, so the exception here covers
                // the field being null later on.
                if (mdiClientSystemWindow != null)
                {
                    return mdiClientSystemWindow.Rectangle.ToRectangle();
                }
                else 
                {
                    throw new GraphicsGenerationException(Properties.Resources.ExceptionMDIClientSystemWindowCannotBeLocated);
                }
            }
        }

        /// <summary>
        /// Gets the registered graphics generator service.
        /// </summary>
        /// <value>The graphics generator service.</value>
        private IGraphicsGenerator GraphicsGenerator
        {
            get
            {
                // The service is looked up on every access rather than cached, and
                // InvalidOperationException is thrown while no generator is registered.
                IGraphicsGenerator result = application.Services.GetService<IGraphicsGenerator>();

                if (object.ReferenceEquals(null, result))
                {
                    throw new InvalidOperationException("Graphic generator is not registered.");
                }

                return result;
            }
        }
        /// <summary>
        /// Gets the map document having the specified AutoCAD document.
        /// </summary> 
        /// <param name="acadDocument">The AutoCAD document whose map document is returned</param>
        private IMapDocument GetMapDocumentWithSpecificAcadDocument(AcApDocument acadDocument)
        {
            // searching current Drawings
            foreach (IDocument managedDocument in managedDocuments.Values)
            {
                IMapDocument document = managedDocument as IMapDocument;
                if (document != null && document.AutoCadDocument == acadDocument)
                {
                    return document;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the map document having the specified AutoCAD document from the documents created on previous
        /// document GenerateGraphics.
        /// </summary> 
        /// <param name="acadDocument">The AutoCAD document whose map document is returned</param>
        /// <remarks>
        /// The list documentsCreatedOnPreviousGenerateGraphic contains the created documents on previous 
        /// document GenerateGraphic. It will be used to check the match between AcApDocument and map document.
        /// </remarks>
        private IMapDocument GetMapDocumentWithSpecificAcadDocucmentFromPreviousList(AcApDocument acadDocument)
        {
            // loop through each element in documentsCreatedOnPreviousGenerateGraphic and get map document based on
            // AcApDocument
            foreach (IMapDocument document in documentsCreatedOnPreviousGenerateGraphic)
            {
                // Null entries in the previous-generation list are skipped.
                if (document != null && document.AutoCadDocument == acadDocument) 
                { 
                    return document;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the map document having the specified AutoCAD document from 2 lists:
        /// managedDocuments and documentsCreatedOnPreviousGenerateGraphic.
        /// </summary>
        /// <param name="acadDocument">The AutoCAD document whose map document is returned from 2 lists</param>
        private IMapDocument GetMapDocumentWithSpecificAcadDocumentFromAllLists(AcApDocument acadDocument)
        {
            // managedDocuments is searched first, so a current document wins over a detached one
            // that shares the same drawing.
            IMapDocument mapDocument = GetMapDocumentWithSpecificAcadDocument(acadDocument);
            if (mapDocument != null)
            {
                return mapDocument;
            }
            else
            {
                mapDocument = GetMapDocumentWithSpecificAcadDocucmentFromPreviousList(acadDocument);
                if (mapDocument != null)
                {
                    return mapDocument;
                }
                else
                {
                    return mapDocument;
                }
            }
        }

        /// <summary>
        /// Adds <see cref="IDocument"/> to the managed collection.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="removeExistingAssociations">if set to <c>true</c> should any documents that are present currently in the collection and
        /// share AutoCAD document instance with the new document, be removed.</param>
        /// <param name="isReusing">if set to <c>true</c> the removed map documents are disposed.</param>
        private void AddDocument([NotNull] IDocument document, bool removeExistingAssociations, bool isReusing)
        {
            if (null == document)
            {
                throw new ArgumentNullException("document");
            }

            if (removeExistingAssociations)
            {
                MapDocument mapDocument = document as MapDocument;
                if (mapDocument != null)
                {
                    IDictionary<IDisplayModelMap, MapDocument> previousDocuments = new Dictionary<IDisplayModelMap, MapDocument>();

                    MapDocument currDocument;
                    foreach (IDisplayModelMap dmm in managedDocuments.Keys)
                    {
                        // Keys are only read here. Removal waits for the second loop, because
                        // removing from a Dictionary while enumerating its Keys throws
                        // InvalidOperationException.
                        currDocument = managedDocuments[dmm] as MapDocument;
                        if (currDocument != null && currDocument.AutoCadDocument == mapDocument.AutoCadDocument)
                        {
                            previousDocuments.Add(dmm, currDocument);
                        }
                    }

                    foreach (KeyValuePair<IDisplayModelMap, MapDocument> pair in previousDocuments)
                    {
                        // only check for AutoCAD Documents. Sheet Documents cannot be reused
                        if (isReusing)
                        {
                            pair.Value.Dispose(true);
                        }
                        else
                        {
                            // add the document to the drawings stubs list so that they can be reused.
                            documentsCreatedOnPreviousGenerateGraphic.Add(pair.Value);
                        }

                        managedDocuments.Remove(pair.Key);
                    }
                }
            }

            // The indexer replaces any document already stored under this map instead of throwing
            // on a duplicate key as Add would. Keying by document.DisplayModelMap is what lets
            // CloseAllDocuments and DetachDocument remove a document by its own map.
            managedDocuments[document.DisplayModelMap] = document;
        }

        /// <summary>
        /// Assembles the Acad Document pool based on the parameters,
        /// close inactive or not applicable drawings,
        /// update ManagedDocuments list based on the updated AcadDocuments.
        /// </summary>
        /// <param name="displayModel">Display Model.</param>
        /// <param name="drawingOptions">Options how graphics should be generated.</param>
        [NotNull]
        private IList<IDocument> AssembleDrawingPool([NotNull] IDisplayModel displayModel, DrawingOptionsTypes drawingOptions)
        {
            IList<IDocument> persistentDrawingPool = new List<IDocument>();
            IList<IDocument> generateGraphicsNeededDrawingPool = new List<IDocument>();
            
            switch (drawingOptions)
            {
                // Every document from the previous generation and every managed document is closed
                // without a prompt. The returned pool is empty, so InitializeDocuments creates a
                // fresh document for each map.
                case DrawingOptionsTypes.KeepExistingOpenMaps:
                    // Always renew
                    // No decision needs to be made here
                    foreach (IDocument document in this.documentsCreatedOnPreviousGenerateGraphic)
                    {
                        // A document can be in both lists, and the Contains checks keep it from
                        // being closed twice.
                        if (!persistentDrawingPool.Contains(document))
                        {
                            persistentDrawingPool.Add(document);
                        }
                    }

                    foreach (IDocument document in this.ManagedDocuments)
                    {
                        if (!persistentDrawingPool.Contains(document))
                        {
                            persistentDrawingPool.Add(document);
                        }
                    }

                    break;
                case DrawingOptionsTypes.ReuseExistingOpenMaps:

                    // Current drawing is a stub and will be populated
                    AcApDocument currentDocument = AcadApplication.DocumentManager.MdiActiveDocument;
                    // With no active drawing, the generator is only asked for its template
                    // drawing. The pool stays empty, so every map gets a new document.
                    if (currentDocument == null)
                    {
                        // Just create a substitute template document because user canceled creating one.
                        this.GraphicsGenerator.GetTemplateAcadDocument();
                    }
                    else
                    {
                        // Only drawings accepted by this predicate are pooled. A null predicate
                        // from the generator accepts every open drawing.
                        Func<AcApDocument, bool> documentBelongsToApplication = this.GraphicsGenerator.DocumentBelongsToApplication;
                        if (object.ReferenceEquals(null, documentBelongsToApplication))
                        {
                            documentBelongsToApplication = (document) => true;
                        }

                        // Reuse all open drawings, including the current drawing
                        foreach (AcApDocument doc in AcadApplication.DocumentManager)
                        {
                            // We populate only the documents that belong to this application
                            if (documentBelongsToApplication(doc))
                            {
                                // A drawing that is already managed is reused as is. Of the
                                // unmanaged drawings, only the active one is adopted, and other
                                // unmanaged drawings are left out of the pool.
                                IMapDocument existDocument = GetMapDocumentWithSpecificAcadDocument(doc);
                                if (existDocument != null)
                                {
                                    generateGraphicsNeededDrawingPool.Add(existDocument);
                                }
                                else if (doc == currentDocument)
                                {
                                    System.Windows.Size tempSize = currentDocument.Window.DeviceIndependentSize;
                                    // The WPF device-independent size and location are doubles and
                                    // are truncated to whole pixels. For example, a width of 812.7
                                    // becomes 812.
                                    Size newDocumentSize = new Size((int)tempSize.Width, (int)currentDocument.Window.DeviceIndependentSize.Height);

                                    {
                                        System.Windows.Point tempLocation = currentDocument.Window.DeviceIndependentLocation;
                                        Point newDocumentLocation = new Point((int)tempLocation.X, (int)currentDocument.Window.DeviceIndependentLocation.Y);
                                        Rectangle bounds = new Rectangle(newDocumentLocation, newDocumentSize);
                                        // The adopted active drawing is always bound to the first
                                        // map. InitializeDocuments rejects an empty Maps
                                        // collection before this point, so index 0 exists.
                                        var displayModelMap = displayModel.Maps[0];
                                        IDocument newAcadDocument = new MapDocument(this.GraphicsGenerator, currentDocument, displayModelMap, CurrentMap.Get(currentDocument), bounds, String.Empty, false);
                                        generateGraphicsNeededDrawingPool.Add(newAcadDocument);
                                    }
                                }
                            }
                        }
                    }

                    break;
            }

            // Only KeepExistingOpenMaps fills this list. ReuseExistingOpenMaps never closes
            // anything here.
            if (persistentDrawingPool.Count > 0)
            {
                IDocument[] docsToDispose = new IDocument[persistentDrawingPool.Count];
                persistentDrawingPool.CopyTo(docsToDispose, 0);

                foreach (IDocument doc in docsToDispose)
                {
                    // Close is called with false, so the user is never asked to confirm, even for
                    // unsaved changes.
                    if (doc != null)
                    {
                        doc.Close(false);
                    }
                }
            }

            return generateGraphicsNeededDrawingPool;
        }

        /// <summary>
        /// Detaches <see cref="IDocument"/> from the managed collection.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="documentWillBeDestroyed">Indicates the caller of the method intends to properly
        /// dispose the document after detaching, so the detach mechanism will not attempt reuse it.</param>
        /// <returns><c>true</c> if the document has been detached.</returns>
        private bool DetachDocument([NotNull] IDocument document, bool documentWillBeDestroyed)
        {
            MapDocument currentDocument = document as MapDocument;
            // Bookkeeping on the previous-generation list is done only for a MapDocument whose
            // AutoCAD document is still alive. Other documents are just dropped from
            // managedDocuments.
            if (currentDocument != null && currentDocument.AutoCadDocument != null && !currentDocument.AutoCadDocument.IsDisposed)
            {
                if (documentWillBeDestroyed)
                {
                    // must be removed, otherwise contained documents will be reused.
                    if (documentsCreatedOnPreviousGenerateGraphic.Contains(document))
                    {
                        documentsCreatedOnPreviousGenerateGraphic.Remove(document);
                    }

                    // Dispose stub
                    currentDocument.Dispose(true);
                }
                else
                {
                    // When the document is not being destroyed, it is kept in the
                    // previous-generation list at most once, so it can still be matched to its
                    // AutoCAD drawing.
                    if (!documentsCreatedOnPreviousGenerateGraphic.Contains(document)) 
                    {
                        documentsCreatedOnPreviousGenerateGraphic.Add(document);
                    }
                }
            }

            // Returns false when the map is no longer a key, for example after an earlier detach.
            // The list bookkeeping above still happens in that case.
            return managedDocuments.Remove(document.DisplayModelMap);
        }

        /// <summary>
        /// Sets the map name in the document window title. If a Display Model has renamed a display model map, and subsequent operations are performed
        /// without clicking on Draw/Refresh (the toolbar button that calls 'Graphics Generation') drawings, this information won't be properly updated.
        /// An example of this is to rename more than one map and perform a graphics generation without calling for an update by using the toolbar button.
        /// </summary>
        /// <param name="document">The document.</param>
        private void SetMapNameInDocumentWindowTitleBar(AcApDocument document)
        {
            // Drawings this manager does not track keep their titles. For a tracked drawing, every
            // document of the current model is retitled, not only this one.
            IMapDocument manageddoc = GetMapDocumentWithSpecificAcadDocument(document);
            if (manageddoc != null)
            {
                // Get the Service
                IGraphicsGenerator graphicsGenService = this.GraphicsGenerator;

                // Falls back to the previous display model, so titles can still be set when no
                // model is current.
                IDisplayModel displayModel = graphicsGenService.DisplayModel;
                if (displayModel == null)
                {
                    displayModel = graphicsGenService.PreviousDisplayModel;
                }

                if (displayModel != null)
                {
                    IList<IDocument> documents = GetAssociatedDocuments(displayModel);
                    foreach (IDocument docList in documents)
                    {
                        IMapDocument docs = docList as IMapDocument;
                        // Maps that still carry a default name keep AutoCAD's own window title.
                        if (docs != null && docs.AutoCadDocument != null && docs.AutoCadDocument.Window != null && docs.DisplayModelMap.Definition.Name != DisplaySettingsProperties.DefaultNewDisplayModelMapName && docs.DisplayModelMap.Definition.Name != DisplaySettingsProperties.DefaultDisplayModelMapName)
                        {
                            docs.AutoCadDocument.Window.Text = docs.DisplayModelMap.Definition.Name;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
