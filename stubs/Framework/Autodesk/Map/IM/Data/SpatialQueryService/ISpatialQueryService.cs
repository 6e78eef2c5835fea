// Stand-in for the framework's spatial query service: features of a class that relate to a geometry or lie in a job's perimeter.
using Autodesk.Map.IM.Data.DAL.Queries.Support;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Data.SpatialQueryService
{
    public interface ISpatialQueryService : IService
    {
        /// <summary>The features of the class (rows meeting <paramref name="filter"/>, an SQL condition, when one is given) inside the job's perimeter grown by <paramref name="buffer"/>; with <paramref name="overlapping"/> also those that only cross it.</summary>
        FeatureList GetFeaturesInsideJobPerimeter(FeatureClass featureClass, string filter, double buffer, long jobId, bool overlapping);

        /// <summary>The features of the class whose geometry stands in one of the parameter's mask relations to the geometry.</summary>
        FeatureList GetFeatures(FeatureClass featureClass, Geometry geometry, SdoRelateParameter parameter);
    }
}
