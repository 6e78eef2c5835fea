/*
 * Reading converts a GML Point's single pos to a Point, and writing builds a GML Point holding one
 * pos made by the shared helper.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts between a GML Point and a Point.
    /// </summary>
    internal class GmlPointConverting : IGmlConverting
    {
        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var gmlPoint = gmlGeometry as PointType;
            return GmlHelperConverting.ConvertPositionToPoint(gmlPoint.Getpos());
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var gmlPoint = new PointType();
            // A Geometry that is not a Point reaches the helper as null through the as cast.
            gmlPoint.Addpos(GmlHelperConverting.ConvertTBPoint(tbGeometry as Point));
            return gmlPoint;
        }
    }
}
