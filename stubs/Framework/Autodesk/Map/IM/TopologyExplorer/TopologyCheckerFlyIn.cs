// Stand-in for the framework's topology checker fly-in of a document: the topology errors handed to it, and whether it is shown.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.TopologyExplorer.Util;

namespace Autodesk.Map.IM.TopologyExplorer
{
    public class TopologyCheckerFlyIn
    {
        private static readonly ConditionalWeakTable<Forms.Document, TopologyCheckerFlyIn> flyIns = new ConditionalWeakTable<Forms.Document, TopologyCheckerFlyIn>();

        private TopologyCheckerFlyIn()
        {
        }

        /// <summary>The errors it shows.</summary>
        public IList<TopologyCheckerData> Data { get; } = new List<TopologyCheckerData>();

        public bool IsShown { get; private set; }

        /// <summary>The document's fly-in, made when first asked for; false without a document.</summary>
        public static bool TryGetFlyIn(Forms.Document document, out TopologyCheckerFlyIn flyIn)
        {
            flyIn = document == null ? null : flyIns.GetValue(document, d => new TopologyCheckerFlyIn());
            return flyIn != null;
        }

        /// <summary>Shows the data, added to what it shows with <paramref name="append"/>, else in its place.</summary>
        public void SetData(TopologyCheckerData data, bool append)
        {
            if (!append)
                Data.Clear();
            Data.Add(data);
        }

        public void ShowFlyIn()
        {
            IsShown = true;
        }
    }
}
