// Stand-in for the framework's geometry base class; its bounds are the box around its points.
using System.Collections;

namespace Autodesk.Map.IM.Graphic
{
    public abstract class Geometry
    {
        /// <summary>The smallest box holding every point of the geometry and its parts; null when it has none.</summary>
        public BoundingCube Bounds
        {
            get
            {
                BoundingCube bounds = null;
                Grow(this, ref bounds);
                return bounds;
            }
        }

        private static void Grow(Geometry geometry, ref BoundingCube bounds)
        {
            BoundingCube box = geometry as BoundingCube;
            Point point = geometry as Point;
            if (box != null || point != null)
            {
                BoundingCube part = box ?? new BoundingCube(point.X, point.Y, point.X, point.Y);
                if (bounds == null)
                    bounds = new BoundingCube(part.MinX, part.MinY, part.MaxX, part.MaxY);
                else
                    bounds.UpdateBounds(part);
            }
            else if (geometry is IEnumerable)
            {
                foreach (Geometry part in (IEnumerable)geometry)
                    Grow(part, ref bounds);
            }
        }
    }
}
