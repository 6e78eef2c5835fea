// Stand-in for the CAD host's 2D box: its lower left and upper right corners.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point2d MinPoint { get; }

        public Point2d MaxPoint { get; }
    }
}
