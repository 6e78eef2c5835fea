// Stand-in for the CAD host's 2D vector: plain vector arithmetic.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public double Length => Math.Sqrt(X * X + Y * Y);

        /// <summary>The unit vector of the same direction.</summary>
        public Vector2d GetNormal() => this / Length;

        /// <summary>The vector turned a quarter turn counter-clockwise.</summary>
        public Vector2d GetPerpendicularVector() => new Vector2d(-Y, X);

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);

        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);

        public static Vector2d operator *(Vector2d v, double factor) => new Vector2d(v.X * factor, v.Y * factor);

        public static Vector2d operator /(Vector2d v, double divisor) => new Vector2d(v.X / divisor, v.Y / divisor);
    }
}
