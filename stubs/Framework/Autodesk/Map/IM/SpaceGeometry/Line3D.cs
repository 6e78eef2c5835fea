// Stand-in for the framework's exact 3D line: straight pieces between vertices with heights, with clean-up.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.PlaneGeometry;

namespace Autodesk.Map.IM.SpaceGeometry
{
    public class Line3D
    {
        private readonly List<LinePoint> points = new List<LinePoint>();

        public Line3D(IEnumerable<LinePoint> points)
        {
            foreach (LinePoint point in points)
                this.points.Add(new LinePoint(point.X, point.Y, point.Z, point.Interpretation));
        }

        /// <summary>Drops each vertex that lies within the tolerance (in space) of the one kept before it.</summary>
        public Line3D GetCleanedUp(Tolerance tolerance)
        {
            var kept = new List<LinePoint>();
            foreach (LinePoint point in points)
            {
                LinePoint last = kept.Count > 0 ? kept[kept.Count - 1] : null;
                if (last == null || Math.Sqrt((last.X - point.X) * (last.X - point.X) + (last.Y - point.Y) * (last.Y - point.Y) + (last.Z - point.Z) * (last.Z - point.Z)) > tolerance.Distance)
                    kept.Add(point);
            }
            return new Line3D(kept);
        }

        public LineString ToLineString()
        {
            return new LineString(new Line3D(points).points);
        }
    }
}
