// Stand-in for the feature data objects API's DataPropertyDefinitionCollection: a class's identity properties.
namespace OSGeo.FDO.Schema
{
    public class DataPropertyDefinitionCollection : System.Collections.ObjectModel.Collection<DataPropertyDefinition>
    {
    }
}
