// Stand-in for the feature data objects closed ring of positions.
namespace OSGeo.FDO.Geometry
{
    public interface ILinearRing : IGeometry
    {
        DirectPositionCollection Positions { get; }
    }
}
