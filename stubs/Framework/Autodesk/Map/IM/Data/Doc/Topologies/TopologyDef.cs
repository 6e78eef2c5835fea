// Stand-in for the framework's topology definition: a feature class's part in a topology.
namespace Autodesk.Map.IM.Data.Doc.Topologies
{
    public class TopologyDef
    {
        public enum DefTypeEnum
        {
            StationReference
        }

        public TopologyDef(DefTypeEnum defType, long featureClassID)
        {
            DefType = defType;
            FeatureClassID = featureClassID;
        }

        public DefTypeEnum DefType { get; }

        public long FeatureClassID { get; }
    }
}
