// Stand-in for the framework's topology of a document: a named rule set over feature classes.
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>The feature classes the topology is built on.</summary>
        public IList<FeatureClass> SupportFeatureClasses { get; } = new List<FeatureClass>();

        /// <summary>The parts the feature classes play in the topology.</summary>
        public IList<TopologyDef> TopologyDefs { get; } = new List<TopologyDef>();

        public IList<TopologyDef> GetTopologyDefs(TopologyDef.DefTypeEnum defType)
        {
            return TopologyDefs.Where(d => d.DefType == defType).ToList();
        }
    }
}
