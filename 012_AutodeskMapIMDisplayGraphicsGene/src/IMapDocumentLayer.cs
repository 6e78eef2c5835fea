using Autodesk.Gis.Map.Platform;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// A layer of a drawing's map, drawn for a display model map layer.
    /// </summary>
    public interface IMapDocumentLayer : IDocumentLayer
    {
        /// <summary>The map layer; null once it has been taken out of the map.</summary>
        AcMapLayer AcMapLayer { get; set; }
    }
}
