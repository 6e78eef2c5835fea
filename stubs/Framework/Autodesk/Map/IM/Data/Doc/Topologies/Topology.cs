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

        /// <summary>The kind of topology; one that forms no areas is a logical one.</summary>
        public virtual TopologyType Type => TopologyType.Logical;
    }
}
