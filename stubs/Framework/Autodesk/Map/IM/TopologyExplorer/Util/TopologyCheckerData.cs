// Stand-in for the framework's topology check result: a topology and the features that break it.
using System.Collections.Generic;

namespace Autodesk.Map.IM.TopologyExplorer.Util
{
    public class TopologyCheckerData
    {
        public TopologyCheckerData(string topologyName, string featureClassName, IList<long> fids)
        {
            TopologyName = topologyName;
            FeatureClassName = featureClassName;
            Fids = fids;
        }

        public string TopologyName { get; }

        public string FeatureClassName { get; }

        public IList<long> Fids { get; }
    }
}
