using System.Collections.Generic;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Joins points and pieces into one LineString. A point at the same place as the last one
    /// is not added twice; when it starts an arc, the last point takes that role, so an arc end
    /// that is the next arc's start is written once, as ArcStart.
    /// </summary>
    internal class LineStringBuilder
    {
        public LineString LineString { get; } = new LineString();

        public void AddPoint(LinePoint linePoint)
        {
            if (LineString.Count > 0)
            {
                LinePoint last = LineString.EndPoint;
                if (last.X == linePoint.X && last.Y == linePoint.Y)
                {
                    if (linePoint.Interpretation == Interpretations.ArcStart)
                    {
                        last.Interpretation = Interpretations.ArcStart;
                    }
                    return;
                }
            }
            LineString.Add(linePoint);
        }

        /// <summary>A missing piece (null) adds nothing.</summary>
        public void AddLineStringSegment(IEnumerable<LinePoint> linePoints)
        {
            if (linePoints == null)
            {
                return;
            }
            foreach (LinePoint linePoint in linePoints)
            {
                AddPoint(linePoint);
            }
        }
    }
}
