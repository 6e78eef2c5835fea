using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Arguments provided to an event produced by the <see cref="IDocumentManager"/>.
    /// </summary>
    public class DocumentManagerEventArgs : EventArgs
    {
        /// <summary>
        /// May be null; the constructor does not check it.
        /// </summary>
        private IMapDocument document;

        /// <summary>
        /// Constructs an <see cref="DocumentManagerEventArgs"/>.
        /// </summary>
        /// <param name="document">The document associated with the event.</param>
        public DocumentManagerEventArgs(IMapDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// The document associated with the event.
        /// </summary>
        public IMapDocument Document { get { return document; } }
    }
}
