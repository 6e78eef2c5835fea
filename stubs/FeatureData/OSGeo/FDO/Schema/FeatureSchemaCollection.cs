// Stand-in for the feature data objects API's FeatureSchemaCollection: the schemas a describe returns.
namespace OSGeo.FDO.Schema
{
    public class FeatureSchemaCollection : System.Collections.ObjectModel.Collection<FeatureSchema>, System.IDisposable
    {
        public void Dispose()
        {
        }
    }
}
