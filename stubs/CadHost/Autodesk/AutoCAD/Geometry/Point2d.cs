// Stand-in for the CAD host's 2D point: an immutable X/Y pair.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static Point2d Origin => new Point2d(0, 0);

        /// <summary>The point turned counter-clockwise by the angle (radians) around the centre.</summary>
        public Point2d RotateBy(double angle, Point2d centre)
        {
            double dx = X - centre.X, dy = Y - centre.Y;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new Point2d(centre.X + dx * cos - dy * sin, centre.Y + dx * sin + dy * cos);
        }

        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
    }
}
