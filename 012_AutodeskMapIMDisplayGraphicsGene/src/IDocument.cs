using System.Collections.Generic;
using System.Drawing;

using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Abstracts a document (e.g. MapWindow or CAD document)
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// A document shown for one display model map, together with its window geometry and the
        /// job identifiers it holds.
        /// </summary>
        IDisplayModel DisplayModel { get;}
        IDisplayModelMap DisplayModelMap { get; }
        IList<IDisplayModelMapLayer> DisplayModelMapLayers { get; }

        string WorkspaceName { get; }
        /// <summary>
        /// Keyed by string. The shown code does not fix the meaning of the key.
        /// </summary>
        IDictionary<string, string> JobIds { get; }
        double Left { get; }
        double Top { get; }
        double Width { get; }
        double Height { get; }
        WindowStatusTypeWindowState WindowState { get; set; }
        /// <summary>
        /// The MDI client rectangle is passed so position and size are given relative to the client
        /// area.
        /// </summary>
        void SetPosition(double left, double top, Rectangle mdiClientWindowRectangle);
        void SetSize(double width, double height, Rectangle mdiClientWindowRectangle);

        /// <summary>
        /// Activates the document
        /// </summary>
        /// <returns>true if successful</returns>
        bool Activate();

        /// <summary>
        /// Closes the document (and may save the document's information)
        /// </summary>
        /// <returns>true if successful</returns>
        bool Close(bool askForUserConfirmation);

        /// <summary>
        /// Returns the job identifier stored for the given document.
        /// </summary>
        string GetJobIdForDocument(string tbDocument);
    }
}
