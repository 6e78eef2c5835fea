// Stand-in for the feature data objects API's ClassDefinition: a class with its properties.
namespace OSGeo.FDO.Schema
{
    public abstract class ClassDefinition : SchemaElement
    {
        protected ClassDefinition(string name, string description) : base(name, description)
        {
        }

        public PropertyDefinitionCollection Properties { get; } = new PropertyDefinitionCollection();

        /// <summary>The properties whose values identify an object of the class.</summary>
        public DataPropertyDefinitionCollection IdentityProperties { get; } = new DataPropertyDefinitionCollection();
    }
}
