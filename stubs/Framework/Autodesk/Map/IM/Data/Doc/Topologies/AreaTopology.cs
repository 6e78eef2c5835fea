// Stand-in for the framework's area topology: its areas' class and the class its errors are written to.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class AreaTopology : Topology
    {
        public AreaTopology(string name, FeatureClass errorPolygonClass) : base(name)
        {
            ErrorPolygonClass = errorPolygonClass;
        }

        public FeatureClass ErrorPolygonClass { get; }
    }
}
