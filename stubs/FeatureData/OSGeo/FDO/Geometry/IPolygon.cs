// Stand-in for the feature data objects polygon: an exterior ring and its holes.
namespace OSGeo.FDO.Geometry
{
    public interface IPolygon : IGeometry
    {
        ILinearRing ExteriorRing { get; }

        LinearRingCollection InteriorRings { get; }
    }
}
