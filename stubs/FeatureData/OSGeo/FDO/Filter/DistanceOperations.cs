// Stand-in for the feature data objects distance operations.
namespace OSGeo.FDO.Filter
{
    public enum DistanceOperations
    {
        DistanceOperations_Beyond,
        DistanceOperations_Within
    }
}
