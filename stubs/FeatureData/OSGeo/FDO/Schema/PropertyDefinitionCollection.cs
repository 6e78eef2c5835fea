// Stand-in for the feature data objects API's PropertyDefinitionCollection: the properties of a class.
namespace OSGeo.FDO.Schema
{
    public class PropertyDefinitionCollection : System.Collections.ObjectModel.Collection<PropertyDefinition>
    {
        /// <summary>The property of the name, or null.</summary>
        public PropertyDefinition this[string name]
        {
            get
            {
                foreach (PropertyDefinition definition in this)
                    if (definition.Name == name)
                        return definition;
                return null;
            }
        }
    }
}
