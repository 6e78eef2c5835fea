// Stand-in for the feature data objects API's Class: a class whose objects are no features (no geometry of their own).
namespace OSGeo.FDO.Schema
{
    public class Class : ClassDefinition
    {
        public Class(string name, string description) : base(name, description)
        {
        }
    }
}
