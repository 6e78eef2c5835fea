// Stand-in for the feature data objects spatial operations.
namespace OSGeo.FDO.Filter
{
    public enum SpatialOperations
    {
        SpatialOperations_Contains,
        SpatialOperations_Intersects,
        SpatialOperations_Within
    }
}
