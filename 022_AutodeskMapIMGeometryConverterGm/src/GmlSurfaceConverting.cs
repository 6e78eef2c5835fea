/*
 * Reading uses only the Surface's first polygon patch: the exterior ring becomes the Polygon and
 * each interior ring becomes a hole. Writing builds a Surface with a single patch whose exterior
 * is the outline and whose interiors are the holes, in index order.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts between a GML Surface of one polygon patch and a Polygon: the exterior ring gives
    /// the outline, each interior ring a hole.
    /// </summary>
    internal class GmlSurfaceConverting : IGmlConverting
    {
        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var surface = gmlGeometry as SurfaceType;
            // Any patch after the first is ignored.
            PolygonPatchType patch = surface.Getpatches().GetPolygonPatchAt(0);
            var polygon = (Polygon)GmlHelperConverting.ConvertRingProperty(patch.Getexterior());
            for (int i = 0; i < patch.GetinteriorCount(); i++)
            {
                // Holes are added in interior order, and each ring must convert to a Polygon for
                // the cast to succeed.
                polygon.AddHoleUnsafe((Polygon)GmlHelperConverting.ConvertRingProperty(patch.GetinteriorAt(i)));
            }
            return polygon;
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var polygon = tbGeometry as Polygon;
            var patch = new PolygonPatchType();
            patch.Addexterior(GmlHelperConverting.ConvertPolygon(polygon));
            // A Polygon without holes gives a patch with only an exterior.
            for (int i = 0; i < polygon.HolesCount; i++)
            {
                patch.Addinterior(GmlHelperConverting.ConvertPolygon(polygon.GetHoleAt(i)));
            }
            var patches = new SurfacePatchArrayPropertyType();
            patches.AddPolygonPatch(patch);
            var surface = new SurfaceType();
            surface.Addpatches(patches);
            return surface;
        }
    }
}
