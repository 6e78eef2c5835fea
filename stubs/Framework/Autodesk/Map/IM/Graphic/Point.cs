// Stand-in for the framework's point geometry.
namespace Autodesk.Map.IM.Graphic
{
    public class Point : Geometry
    {
        public Point(double x, double y) : this(x, y, 0.0)
        {
        }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>The point in the plane (east, north).</summary>
        public PlaneGeometry.Point2D ToPoint2D()
        {
            return new PlaneGeometry.Point2D(X, Y);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
