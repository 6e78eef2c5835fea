// Stand-in for the framework's exact 2D line: straight and three-point arc pieces, with clean-up.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.PlaneGeometry
{
    public class Line2D
    {
        private readonly List<LinePoint> points = new List<LinePoint>();

        public Line2D(IEnumerable<LinePoint> points)
        {
            foreach (LinePoint point in points)
            {
                this.points.Add(new LinePoint(point.X, point.Y, point.Z, point.Interpretation));
            }
        }

        /// <summary>
        /// Drops each vertex that lies within the tolerance of the one kept before it (an arc start
        /// dropped so hands its role to the kept vertex), and turns an arc whose middle point lies
        /// within the tolerance of its chord into a straight piece. Null when fewer than two
        /// vertices remain.
        /// </summary>
        public Line2D GetCleanedUp(Tolerance tolerance)
        {
            var kept = new List<LinePoint>();
            foreach (LinePoint point in points)
            {
                LinePoint last = kept.Count > 0 ? kept[kept.Count - 1] : null;
                if (last != null && Distance(last, point) <= tolerance.Distance)
                {
                    if (point.Interpretation == Interpretations.ArcStart)
                    {
                        last.Interpretation = Interpretations.ArcStart;
                    }
                    continue;
                }
                kept.Add(new LinePoint(point.X, point.Y, point.Z, point.Interpretation));
            }
            for (int i = 1; i + 1 < kept.Count; i++)
            {
                if (kept[i].Interpretation == Interpretations.Arc && DistanceToChord(kept[i], kept[i - 1], kept[i + 1]) <= tolerance.Distance)
                {
                    kept.RemoveAt(i);
                    // The start stays the end of an arc before it; the end stays the start of an arc after it.
                    kept[i - 1].Interpretation = i >= 2 && kept[i - 2].Interpretation == Interpretations.Arc
                        ? Interpretations.ArcEnd : Interpretations.None;
                    if (kept[i].Interpretation == Interpretations.ArcEnd)
                    {
                        kept[i].Interpretation = Interpretations.None;
                    }
                    i--;
                }
            }
            return kept.Count < 2 ? null : new Line2D(kept);
        }

        public LineString ToLineString(Tolerance tolerance = null)
        {
            var lineString = new LineString();
            foreach (LinePoint point in points)
            {
                lineString.Add(new LinePoint(point.X, point.Y, point.Z, point.Interpretation));
            }
            return lineString;
        }

        private static double Distance(LinePoint a, LinePoint b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));

        private static double DistanceToChord(LinePoint point, LinePoint start, LinePoint end)
        {
            double length = Distance(start, end);
            if (length == 0.0)
            {
                return Distance(point, start);
            }
            return Math.Abs((end.X - start.X) * (start.Y - point.Y) - (start.X - point.X) * (end.Y - start.Y)) / length;
        }
    }
}
