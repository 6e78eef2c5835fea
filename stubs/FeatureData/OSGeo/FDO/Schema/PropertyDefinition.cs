// Stand-in for the feature data objects API's PropertyDefinition: base of a class's properties.
namespace OSGeo.FDO.Schema
{
    public abstract class PropertyDefinition : SchemaElement
    {
        protected PropertyDefinition(string name, string description) : base(name, description)
        {
        }

        public virtual PropertyType PropertyType => PropertyType.PropertyType_DataProperty;

        /// <summary>Whether the provider keeps the property for its own use (not user data).</summary>
        public bool IsSystem { get; set; }
    }
}
