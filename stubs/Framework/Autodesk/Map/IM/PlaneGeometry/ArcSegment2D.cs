// Stand-in for the framework's plane arc segment: the arc from a start point through a middle point to an end point.
using System;

namespace Autodesk.Map.IM.PlaneGeometry
{
    public class ArcSegment2D
    {
        public ArcSegment2D(Point2D startPoint, Point2D middlePoint, Point2D endPoint)
        {
            StartPoint = startPoint;
            MiddlePoint = middlePoint;
            EndPoint = endPoint;
        }

        public Point2D StartPoint { get; }

        public Point2D MiddlePoint { get; }

        public Point2D EndPoint { get; }

        /// <summary>
        /// The tangent of a quarter of the arc's central angle: positive when the arc turns counterclockwise, 0 when the
        /// three points lie on a line. The angle at the middle point is half the central angle left over to a full turn.
        /// </summary>
        public double CalculateBulge()
        {
            double ax = StartPoint.X - MiddlePoint.X, ay = StartPoint.Y - MiddlePoint.Y;
            double bx = EndPoint.X - MiddlePoint.X, by = EndPoint.Y - MiddlePoint.Y;
            double cross = ax * by - ay * bx;
            if (cross == 0.0)
                return 0.0;
            double angleAtMiddle = Math.Abs(Math.Atan2(cross, ax * bx + ay * by));
            double bulge = Math.Tan((Math.PI - angleAtMiddle) / 2.0);
            // Start -> middle -> end turning left is a counterclockwise arc: then (start - middle) x (end - middle) < 0.
            return cross < 0 ? bulge : -bulge;
        }
    }
}
