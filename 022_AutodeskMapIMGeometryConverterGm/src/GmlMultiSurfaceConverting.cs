/*
 * Reading turns each surface member into a Polygon through the shared helper. Writing lets one
 * GmlSurfaceConverting build a Surface for each Polygon, holes included, and wraps it in its own
 * surface member. Polygons and members keep the same order.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts between a GML MultiSurface and a MultiPolygon, one surface member per polygon.
    /// </summary>
    internal class GmlMultiSurfaceConverting : IGmlConverting
    {
        private readonly GmlSurfaceConverting surfaceConverting = new GmlSurfaceConverting();

        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var gmlMultiSurface = gmlGeometry as MultiSurfaceType;
            var multiPolygon = new MultiPolygon();
            for (int i = 0; i < gmlMultiSurface.GetsurfaceMemberCount(); i++)
            {
                // Every member must convert to a Polygon; any other result throws
                // InvalidCastException.
                multiPolygon.Add((Polygon)GmlHelperConverting.ConvertSurfaceProperty(gmlMultiSurface.GetsurfaceMemberAt(i)));
            }
            return multiPolygon;
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var gmlMultiSurface = new MultiSurfaceType();
            // The cast requires the input to be a MultiPolygon, and each of its elements is taken
            // as a Polygon.
            foreach (Polygon polygon in (MultiPolygon)tbGeometry)
            {
                var surfaceMember = new SurfacePropertyType();
                surfaceMember.AddSurface((SurfaceType)surfaceConverting.ConvertFromGeometry(polygon));
                gmlMultiSurface.AddsurfaceMember(surfaceMember);
            }
            return gmlMultiSurface;
        }
    }
}
