// Stand-in for the feature data objects API's spatial operations of a spatial condition.
namespace OSGeo.FDO.Filter
{
    public enum SpatialOperations
    {
        SpatialOperations_Contains,
        SpatialOperations_Crosses,
        SpatialOperations_Disjoint,
        SpatialOperations_Equals,
        SpatialOperations_Intersects,
        SpatialOperations_Overlaps,
        SpatialOperations_Touches,
        SpatialOperations_Within,
        SpatialOperations_CoveredBy,
        SpatialOperations_Inside,
        SpatialOperations_EnvelopeIntersects,
        EnvelopeIntersects = SpatialOperations_EnvelopeIntersects,
        Intersects = SpatialOperations_Intersects
    }
}
