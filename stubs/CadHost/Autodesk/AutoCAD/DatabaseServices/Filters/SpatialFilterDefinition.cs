// Stand-in for the CAD host's clip boundary definition, made from the outline (block coordinates), its plane and clip heights.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public struct SpatialFilterDefinition
    {
        public SpatialFilterDefinition(Point2dCollection points, Vector3d normal, double elevation, double frontClip, double backClip, bool enabled)
        {
        }
    }
}
