// Stand-in for the framework's plane point: east (X) and north (Y).
namespace Autodesk.Map.IM.PlaneGeometry
{
    /// <summary>
    /// Equality compares X and Y exactly, with no tolerance.
    /// </summary>
    public struct Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static bool operator ==(Point2D left, Point2D right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(Point2D left, Point2D right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Point2D && this == (Point2D)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }
    }
}
