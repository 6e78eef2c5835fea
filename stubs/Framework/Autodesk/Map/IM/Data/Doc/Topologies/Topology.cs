// Stand-in for the framework's topology of a document: a named rule set over feature classes.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class Topology
    {
        public Topology(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
