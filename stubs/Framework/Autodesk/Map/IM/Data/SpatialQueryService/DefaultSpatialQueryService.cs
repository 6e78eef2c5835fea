// Stand-in for the framework's spatial query service that the framework start registers: queries the feature class's table, relations through NetTopologySuite.
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Data.DAL.Queries.Support;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.Spatial_Mask;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Data.SpatialQueryService
{
    public class DefaultSpatialQueryService : ISpatialQueryService
    {
        public FeatureList GetFeaturesInsideJobPerimeter(FeatureClass featureClass, string filter, double buffer, long jobId, bool overlapping)
        {
            Jobs jobs = featureClass.Connection.Jobs;
            JobPerimeter perimeter = jobs.Contains(jobId) ? jobs[jobId].GetJobPerimeter(featureClass.PerimeterFeatureClass) : null;
            if (perimeter == null)
                return new FeatureList();
            var area = Condition.ToNts(perimeter.Geometry).Buffer(buffer);
            var mask = new Struct { Inside = true, CoveredBy = true, Equal = true, AnyInteract = overlapping };
            var geometry = new QField("GEOM");
            return featureClass.GetFeatures(filter, new Condition(row => Condition.Relates(row(geometry), area, mask)));
        }

        public FeatureList GetFeatures(FeatureClass featureClass, Geometry geometry, SdoRelateParameter parameter)
        {
            return featureClass.GetFeatures(Condition.SpatialRelates(new QField("GEOM"), geometry, parameter.Mask));
        }

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
