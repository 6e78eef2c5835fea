using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Services;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// This is an abstraction of the (CAD) document manager
    /// </summary>
    public interface IDocumentManager : IService, IDisposable
    {
        /// <summary>
        /// Amount of opened managed documents
        /// </summary>
        int Count { get; }

        /// <summary>
        /// All managed documents are returned in a collection. Changes to the result of this property do not affect this class.
        /// </summary>
        ICollection<IDocument> ManagedDocuments { get; }

        /// <summary>
        /// Gets/sets current workspace.
        /// </summary>
        string Workspace { get; set; }

        /// <summary>
        /// Add a document, which is not yet open, but should be managed here.
        /// </summary>
        /// <param name="document"></param>
        void AddDocument([NotNull]IDocument document);

        /// <summary>
        /// Retrieves associated document for this displayModelMap
        /// </summary>
        /// <param name="displayModelMap"></param>
        /// <returns></returns>
        IDocument GetAssociatedDocument([NotNull]IDisplayModelMap displayModelMap);

        /// <summary>
        /// Retrieves all associated document for this display model
        /// </summary>
        /// <param name="displayModel"></param>
        /// <returns></returns>
        IList<IDocument> GetAssociatedDocuments([NotNull]IDisplayModel displayModel);

        /// <summary>
        /// Retrieves all associated document for the display Model Maps specified
        /// </summary>
        /// <param name="displayModelMapResourceIds"></param>
        /// <returns></returns>
        IList<IDocument> GetAssociatedDocuments([NotNull] IEnumerable<string> displayModelMapResourceIds);

        /// <summary>
        /// Places the document that is associated with this displayModelMap: sets size and position (for MapWindows)
        /// </summary>
        /// <param name="displayModelMap"></param>
        /// <returns>true if successful</returns>
        bool PlaceDocument([NotNull]IDisplayModelMap displayModelMap);

        /// <summary>
        /// Place documents that are associated with this displayModelMap: set size and position (for MapWindows)
        /// </summary>
        /// <param name="displayModel"></param>
        /// <returns>true if successful</returns>
        bool PlaceDocuments([NotNull]IDisplayModel displayModel);

        /// <summary>
        /// (Re)Initializes documents for the Display Model Maps in this Display Model
        /// </summary>
        /// <param name="displayModel">the display model</param>
        /// <param name="reuseExistingWindows">If some document is not associated with a DisplayModelMap, this will determine if the document is re-opened and associated or if a new document is associated</param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns>The initialized documents</returns>
        IList<IDocument> InitializeDocuments([NotNull]IDisplayModel displayModel, bool reuseExistingWindows, bool askForUserConfirmation);

        /// <summary>
        /// (Re)Initializes documents for the Display Model Maps in this Display Model
        /// </summary>
        /// <param name="displayModel">the display model</param>
        /// <param name="drawingOptions">determines which existing documents are reused and which are not</param>
        /// <returns>The initialized documents</returns>
        IList<IDocument> InitializeDocuments([NotNull]IDisplayModel displayModel, DrawingOptionsTypes drawingOptions);

        /// <summary>
        /// Adds user data to the documents of this display model
        /// </summary>
        /// <param name="displayModel"></param>
        void AddDocumentsUserData([NotNull] IDisplayModel displayModel);

        /// <summary>
        /// Updates the layer synchronization data kept in the managed documents so it matches the
        /// new display model.
        /// </summary>
        void UpdateLayerSynchronizationInfo([NotNull] IDisplayModel newDisplayModel);

        /// <summary>
        /// Write out a message somewhere (e.g. in the command line at the bottom)
        /// </summary>
        /// <param name="message">the message to write</param>
        void WriteMessage(string message);

        /// <summary>
        /// Closes the document that is associated to this displayModelMap
        /// </summary>
        /// <param name="displayModelMap"></param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns>true if successful</returns>
        bool CloseAssociatedDocument([NotNull]IDisplayModelMap displayModelMap, bool askForUserConfirmation);

        /// <summary>
        /// Closes documents that are associated to this displayModel
        /// </summary>
        /// <param name="displayModel"></param>
        /// <param name="askForUserConfirmation"></param>
        /// <returns>true if successful</returns>
        bool CloseAssociatedDocuments([NotNull]IDisplayModel displayModel, bool askForUserConfirmation);

        /// <summary>
        /// Closes every managed document. Returns true if successful.
        /// </summary>
        bool CloseAllDocuments(bool askForUserConfirmation);

        /// <summary>
        /// Removes the link between the display model and its documents. The shown interface does
        /// not say whether the documents are closed.
        /// </summary>
        bool DetachDisplayModelDocuments([NotNull]IDisplayModel displayModel);

        /// <summary>
        /// Raised when a managed document becomes active.
        /// </summary>
        event EventHandler<DocumentManagerEventArgs> DocumentActivated;
        /// <summary>
        /// Raised when a managed document has been created.
        /// </summary>
        event EventHandler<DocumentManagerEventArgs> DocumentCreated;
        /// <summary>
        /// Raised after a managed document has been closed, so listeners can drop any references
        /// they hold to it.
        /// </summary>
        event EventHandler<DocumentManagerEventArgs> DocumentClosed;
    }
}
