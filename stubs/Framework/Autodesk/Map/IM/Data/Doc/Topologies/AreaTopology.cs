// Stand-in for the framework's area topology: its areas' class and the class its errors are written to.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class AreaTopology : Topology
    {
        public AreaTopology(string name, FeatureClass errorPolygonClass) : base(name)
        {
            ErrorPolygonClass = errorPolygonClass;
        }

        public AreaTopology(string name, FeatureClass polygonClass, FeatureClass errorPolygonClass) : this(name, errorPolygonClass)
        {
            PolygonClass = polygonClass;
        }

        public FeatureClass ErrorPolygonClass { get; }

        /// <summary>The class of the topology's areas.</summary>
        public FeatureClass PolygonClass { get; }

        public override TopologyType Type => TopologyType.Areas;
    }
}
