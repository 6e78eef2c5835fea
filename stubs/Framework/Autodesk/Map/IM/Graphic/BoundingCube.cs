// Stand-in for the framework's bounding box geometry.
using System;

namespace Autodesk.Map.IM.Graphic
{
    public class BoundingCube : Geometry
    {
        /// <summary>The two corners may come in any order; the box keeps the lower and upper values.</summary>
        public BoundingCube(double x1, double y1, double x2, double y2)
        {
            MinX = Math.Min(x1, x2);
            MinY = Math.Min(y1, y2);
            MaxX = Math.Max(x1, x2);
            MaxY = Math.Max(y1, y2);
        }

        public double MinX { get; private set; }

        public double MinY { get; private set; }

        public double MaxX { get; private set; }

        public double MaxY { get; private set; }

        /// <summary>Grows this box to hold the other one too.</summary>
        public void UpdateBounds(BoundingCube other)
        {
            MinX = Math.Min(MinX, other.MinX);
            MinY = Math.Min(MinY, other.MinY);
            MaxX = Math.Max(MaxX, other.MaxX);
            MaxY = Math.Max(MaxY, other.MaxY);
        }

        public double Width => MaxX - MinX;

        public double Height => MaxY - MinY;

        public Point CenterPoint => new Point((MinX + MaxX) / 2, (MinY + MaxY) / 2);
    }
}
