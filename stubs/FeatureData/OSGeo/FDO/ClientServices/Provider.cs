// Stand-in for the feature data objects provider description: name, display name and description of an installed provider.
namespace OSGeo.FDO.ClientServices
{
    public class Provider
    {
        internal Provider(string name, string displayName, string description)
        {
            Name = name;
            DisplayName = displayName;
            Description = description;
        }

        public string Name { get; }

        public string DisplayName { get; }

        public string Description { get; }
    }
}
