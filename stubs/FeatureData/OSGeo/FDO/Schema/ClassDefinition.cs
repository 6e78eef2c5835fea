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

        /// <summary>The class this one derives from, or null.</summary>
        public ClassDefinition BaseClass { get; set; }

        /// <summary>The schema the class belongs to, or null.</summary>
        public FeatureSchema FeatureSchema => Parent as FeatureSchema;

        /// <summary>"Schema:Class", or the class name when the class belongs to no schema.</summary>
        public string QualifiedName => FeatureSchema == null ? Name : FeatureSchema.Name + ":" + Name;

        /// <summary>The properties the class takes from its base classes, the nearest base's last.</summary>
        public PropertyDefinitionCollection GetBaseProperties()
        {
            var properties = new PropertyDefinitionCollection();
            for (ClassDefinition baseClass = BaseClass; baseClass != null; baseClass = baseClass.BaseClass)
                for (int i = 0; i < baseClass.Properties.Count; i++)
                    properties.Insert(i, baseClass.Properties[i]);
            return properties;
        }
    }
}
