// Stand-in for the map server's feature class definition: its qualified name ("Schema:Class").
namespace OSGeo.MapGuide
{
    public class MgClassDefinition : MgDisposable
    {
        public MgClassDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string GetName() => Name;
    }
}
