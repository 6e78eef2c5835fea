using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts one kind of GML geometry object to framework geometry and back.
    /// </summary>
    internal interface IGmlConverting
    {
        Geometry ConvertToGeometry(object gmlGeometry);

        object ConvertFromGeometry(Geometry tbGeometry);
    }
}
