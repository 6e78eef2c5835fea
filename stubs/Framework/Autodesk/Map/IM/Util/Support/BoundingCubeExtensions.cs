// Stand-in for the framework's geometry support helpers: whether a position lies in a box.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Util.Support
{
    public static class BoundingCubeExtensions
    {
        /// <summary>True when the position lies inside the box or on its border.</summary>
        public static bool LiesWithin(this BoundingCube box, double x, double y)
        {
            return x >= box.MinX && x <= box.MaxX && y >= box.MinY && y <= box.MaxY;
        }
    }
}
