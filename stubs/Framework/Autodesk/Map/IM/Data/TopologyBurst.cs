// Stand-in for the framework's topology burst of a connection: listed among the connection's open bursts until disposed.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    internal sealed class TopologyBurst : ITopologyBurst
    {
        private readonly ICollection<ITopologyBurst> openBursts;

        public TopologyBurst(ICollection<ITopologyBurst> openBursts)
        {
            this.openBursts = openBursts;
            openBursts.Add(this);
        }

        public void Dispose()
        {
            openBursts.Remove(this);
        }
    }
}
