using Autodesk.AutoCAD.Geometry;
namespace Autodesk.Map.IM.GeometryConverter.AutoCAD
{
    public class BulgeConverter
    {

        
        /// <summary>
        /// Calculates the 3rd point (intermediate) of an arc described by 2
        /// endpoints and a bulge factor.
        /// </summary>
        /// <param name="pointN1">First endpoint of the arc</param>
        /// <param name="pointN2">Second endpoint of the arc</param>
        /// <param name="bulge">The bulge factor for the arc</param>
        /// <returns>The other point of interest that lies on the arc</returns>
        public static Point2d Calculate3rdPoint(Point2d pointN1, Point2d pointN2, double bulge)
        {
            Vector2d v1 = new Vector2d(pointN1.X, pointN1.Y);
            Vector2d v2 = new Vector2d(pointN2.X, pointN2.Y);
            Vector2d v3 = v2 - v1;

            // This is the same math as AcadGeometryConverter.Calculate3rdPoint, and both must stay
            // identical. A chord from (0,0) to (2,0) with bulge 1 gives l = 1, a point 1 unit off
            // (1,0).
            double l = v3.Length * bulge * 0.5; // l: distance from middle point to destination point
            Vector2d t1 = v3.GetNormal().GetPerpendicularVector() * -l;
            Vector2d t2 = v3 / 2;
            Vector2d t3 = v1 + t2 + t1;
            Point2d thirdPoint = new Point2d(t3.X, t3.Y);
            return thirdPoint;
        }
    }
}
