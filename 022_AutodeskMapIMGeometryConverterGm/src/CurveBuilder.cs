/*
 * All the work happens in the constructor, which walks the points once. At each point it either
 * takes three points as an arc or collects straight points until the next arc begins. Pieces that
 * meet share their joining point, so that point is written into both of them.
 */
using System.Collections.Generic;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Splits a LineString into GML curve members, one Curve for each piece: a run of straight
    /// segments becomes a LineStringSegment, each arc (a point marked ArcMiddle between its start
    /// and end) an Arc through its three points.
    /// </summary>
    internal class CurveBuilder
    {
        public CurveBuilder(LineString lineString)
        {
            int count = lineString.Count;
            int i = 0;
            // The loop stops one point short of the end because every piece needs at least two
            // points, so a LineString with fewer than two points gives no members.
            while (i < count - 1)
            {
                if (IsArcStart(lineString, i))
                {
                    var arc = new ArcType();
                    for (int j = i; j <= i + 2; j++)
                    {
                        arc.Addpos(GmlHelperConverting.ConvertTBPoint(lineString[j]));
                    }
                    var segments = new CurveSegmentArrayPropertyType();
                    segments.AddArc(arc);
                    AddCurveMember(segments);
                    // Advancing by two, not three, makes the arc's end point the start of the next
                    // piece. Example: with five points and point 1 marked ArcMiddle, an Arc of
                    // points 0, 1 and 2 is built, and a straight piece then starts at point 2.
                    i += 2;
                }
                else
                {
                    var lineSegment = new LineStringSegmentType();
                    lineSegment.Addpos(GmlHelperConverting.ConvertTBPoint(lineString[i]));
                    // The do loop adds at least one more point, so every LineStringSegment has two
                    // or more. It stops at the last point or at a point that starts an arc, which
                    // ends this segment and also starts the next arc.
                    do
                    {
                        i++;
                        lineSegment.Addpos(GmlHelperConverting.ConvertTBPoint(lineString[i]));
                    }
                    while (i < count - 1 && !IsArcStart(lineString, i));
                    var segments = new CurveSegmentArrayPropertyType();
                    segments.AddLineStringSegment(lineSegment);
                    AddCurveMember(segments);
                }
            }
        }

        public IList<CurvePropertyType> CurveMembers { get; } = new List<CurvePropertyType>();

        private static bool IsArcStart(LineString lineString, int index)
        {
            // An arc needs two points after its start, so an ArcMiddle on the last or
            // second-to-last point does not start an arc and goes into a straight segment instead.
            return index + 2 < lineString.Count && lineString[index + 1].Interpretation == Interpretations.ArcMiddle;
        }

        private void AddCurveMember(CurveSegmentArrayPropertyType segments)
        {
            var curve = new CurveType();
            curve.Addsegments(segments);
            var curveMember = new CurvePropertyType();
            curveMember.AddCurve(curve);
            CurveMembers.Add(curveMember);
        }
    }
}
