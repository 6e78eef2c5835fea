// Stand-in for the feature data objects API's FeatureSchemaCollection: the schemas a describe returns.
namespace OSGeo.FDO.Schema
{
    public class FeatureSchemaCollection : System.Collections.ObjectModel.Collection<FeatureSchema>, System.IDisposable
    {
        public bool Contains(string name) => this[name] != null;

        /// <summary>The schema of the name, or null.</summary>
        public FeatureSchema this[string name]
        {
            get
            {
                foreach (FeatureSchema schema in this)
                    if (schema.Name == name)
                        return schema;
                return null;
            }
        }

        public void Dispose()
        {
        }
    }
}
