using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Links a display model map layer to the map layer drawn for it.
    /// </summary>
    internal class MapDocumentLayer : IMapDocumentLayer
    {
        public MapDocumentLayer(IDisplayModelMapLayer displayModelMapLayer)
        {
            DisplayModelMapLayer = displayModelMapLayer;
        }

        public IDisplayModelMapLayer DisplayModelMapLayer { get; }

        public AcMapLayer AcMapLayer { get; set; }
    }
}
