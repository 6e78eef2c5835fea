// Stand-in for the framework's spatial mask: the relations a spatial query asks for, tested on NetTopologySuite geometries.
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Autodesk.Map.IM.Data.Spatial_Mask
{
    public class Struct
    {
        /// <summary>The first geometry lies in the second's interior, away from its boundary.</summary>
        public bool Inside { get; set; }

        /// <summary>Both geometries are the same shape.</summary>
        public bool Equal { get; set; }

        /// <summary>The first geometry lies in the second, touching the second's boundary.</summary>
        public bool CoveredBy { get; set; }

        /// <summary>The first geometry lies on the second's boundary.</summary>
        public bool On { get; set; }

        /// <summary>The geometries share at least one point.</summary>
        public bool AnyInteract { get; set; }

        /// <summary>True when the first geometry stands in any of the asked relations to the second.</summary>
        internal bool Matches(NtsGeometry first, NtsGeometry second)
        {
            bool inside = first.Relate(second, "T*F**F***");
            bool equal = first.EqualsTopologically(second);
            return (AnyInteract && first.Intersects(second))
                || (Inside && inside)
                || (Equal && equal)
                || (CoveredBy && first.CoveredBy(second) && !inside && !equal)
                || (On && first.CoveredBy(second.Boundary));
        }
    }
}
