// Stand-in for the feature data objects API's FeatureSchema: a named set of classes.
namespace OSGeo.FDO.Schema
{
    public class FeatureSchema : SchemaElement
    {
        public FeatureSchema(string name, string description) : base(name, description)
        {
            Classes = new ClassCollection(this);
        }

        public ClassCollection Classes { get; }
    }
}
