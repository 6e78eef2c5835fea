// Stand-in for the feature data objects position: X and Y.
namespace OSGeo.FDO.Geometry
{
    public interface IDirectPosition
    {
        double X { get; }

        double Y { get; }
    }
}
