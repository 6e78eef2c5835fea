// Stand-in for the map platform's vertical coordinate system support: whether it is switched on.
namespace Autodesk.Gis.Map.SpatialReferenceMgd
{
    public static class AcMapVerticalCoordinateSystem
    {
        /// <summary>Off until switched on.</summary>
        public static bool Enabled { get; set; }

        public static bool IsVerticalCSEnabled() => Enabled;
    }
}
