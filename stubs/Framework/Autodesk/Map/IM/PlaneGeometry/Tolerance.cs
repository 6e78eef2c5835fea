// Stand-in for the framework's plane tolerance: the distance below which two points are one.
namespace Autodesk.Map.IM.PlaneGeometry
{
    public class Tolerance
    {
        private Tolerance(double distance)
        {
            Distance = distance;
        }

        /// <summary>A spatial-database tolerance: points closer than it count as the same point.</summary>
        public static Tolerance CreateFromSDOTolerance(double sdoTolerance) => new Tolerance(sdoTolerance);

        public double Distance { get; }
    }
}
