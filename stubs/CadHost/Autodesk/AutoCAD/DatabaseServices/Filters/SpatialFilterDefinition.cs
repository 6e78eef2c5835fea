// Stand-in for the CAD host's clip boundary definition: the outline (block coordinates), its plane and clip heights.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public struct SpatialFilterDefinition
    {
        public SpatialFilterDefinition(Point2dCollection points, Vector3d normal, double elevation, double frontClip, double backClip, bool enabled)
        {
            Points = points;
            Normal = normal;
            Elevation = elevation;
            FrontClip = frontClip;
            BackClip = backClip;
            Enabled = enabled;
        }

        public Point2dCollection Points { get; }

        public Vector3d Normal { get; }

        public double Elevation { get; }

        public double FrontClip { get; }

        public double BackClip { get; }

        public bool Enabled { get; }
    }
}
