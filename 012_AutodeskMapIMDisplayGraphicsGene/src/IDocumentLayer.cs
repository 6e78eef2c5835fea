using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// This interface is implemented by environment-dependent (e.g. AutoCAD) layer classes.
    /// </summary>
    public interface IDocumentLayer
    {
        /// <summary>
        /// Links a layer in the host environment back to the display model map layer it was built
        /// from.
        /// </summary>
        IDisplayModelMapLayer DisplayModelMapLayer { get; }
    }
}
