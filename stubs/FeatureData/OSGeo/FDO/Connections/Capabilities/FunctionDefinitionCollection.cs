// Stand-in for the feature data objects function definition collection.
namespace OSGeo.FDO.Connections.Capabilities
{
    public class FunctionDefinitionCollection : System.Collections.ObjectModel.Collection<FunctionDefinition>
    {
    }
}
