// Stand-in for the feature data objects API's PropertyDefinition: base of a class's properties.
namespace OSGeo.FDO.Schema
{
    public abstract class PropertyDefinition : SchemaElement
    {
        protected PropertyDefinition(string name, string description) : base(name, description)
        {
        }
    }
}
