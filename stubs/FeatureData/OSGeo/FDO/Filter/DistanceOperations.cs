// Stand-in for the feature data objects distance operations: the stand-in provider supports none.
namespace OSGeo.FDO.Filter
{
    public enum DistanceOperations
    {
    }
}
