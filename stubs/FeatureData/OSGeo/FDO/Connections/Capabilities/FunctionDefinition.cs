// Stand-in for the feature data objects function definition: a function's name and description.
namespace OSGeo.FDO.Connections.Capabilities
{
    public class FunctionDefinition
    {
        public FunctionDefinition(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }
}
