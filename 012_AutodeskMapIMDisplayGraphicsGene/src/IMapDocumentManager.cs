using System.Drawing;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// The document manager of map documents: documents are also found by their drawing.
    /// </summary>
    public interface IMapDocumentManager : IDocumentManager
    {
        /// <summary>The map document of the drawing; null when none is.</summary>
        IMapDocument GetAssociatedMapDocument(Autodesk.AutoCAD.ApplicationServices.Document acadDocument);

        /// <summary>The client area of the host's main window that holds the drawing windows.</summary>
        Rectangle CurrentMdiClientWindowRectangle { get; }
    }
}
