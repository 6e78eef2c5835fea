// Stand-in for the feature data objects function definition: one function a provider knows (the stand-in provider knows none).
namespace OSGeo.FDO.Connections.Capabilities
{
    public class FunctionDefinition
    {
        public string Name { get; }
    }
}
