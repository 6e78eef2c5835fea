// Stand-in for the feature data objects API's PropertyDefinitionCollection: the properties of a class.
namespace OSGeo.FDO.Schema
{
    public class PropertyDefinitionCollection : System.Collections.ObjectModel.Collection<PropertyDefinition>
    {
    }
}
