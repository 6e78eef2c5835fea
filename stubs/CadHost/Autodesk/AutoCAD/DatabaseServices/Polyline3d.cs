// Stand-in for the CAD host's 3D polyline: straight segments through vertices held in memory.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Polyline3d : Curve
    {
        private readonly Point3d[] vertices;

        public Polyline3d(Poly3dType polyType, Point3dCollection vertices, bool closed)
        {
            this.vertices = new Point3d[vertices.Count];
            vertices.CopyTo(this.vertices, 0);
            Closed = closed;
        }

        public double StartParam => 0.0;

        /// <summary>One unit of parameter per segment; a closed polyline has one more segment back to the start.</summary>
        public double EndParam => Closed ? vertices.Length : vertices.Length - 1;

        public Point3d GetPointAtParameter(double value)
        {
            int index = (int)Math.Floor(value);
            double fraction = value - index;
            Point3d from = vertices[index % vertices.Length];
            if (fraction == 0.0)
            {
                return from;
            }
            Point3d to = vertices[(index + 1) % vertices.Length];
            return new Point3d(from.X + (to.X - from.X) * fraction, from.Y + (to.Y - from.Y) * fraction,
                from.Z + (to.Z - from.Z) * fraction);
        }
    }
}
