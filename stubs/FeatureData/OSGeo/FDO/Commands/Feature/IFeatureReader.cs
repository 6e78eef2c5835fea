// Stand-in for the feature data objects API's IFeatureReader: steps through selected features of a class.
namespace OSGeo.FDO.Commands.Feature
{
    public interface IFeatureReader : IReader
    {
        OSGeo.FDO.Schema.ClassDefinition GetClassDefinition();
    }
}
