/*
 * Builds the IDocumentLayer for a display model map layer; every call returns a new
 * MapDocumentLayer.
 */
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal static class DocumentLayerFactory
    {
        public static IDocumentLayer Create(IDisplayModelMapLayer displayModelMapLayer)
        {
            return new MapDocumentLayer(displayModelMapLayer);
        }
    }
}
