// Stand-in for the framework's kinds of topology.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public enum TopologyType
    {
        Logical,
        Areas
    }
}
