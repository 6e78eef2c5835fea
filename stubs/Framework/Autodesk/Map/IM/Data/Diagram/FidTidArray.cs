// Stand-in for the framework's list of feature ids with their feature classes' ids, read out by class.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Diagram
{
    public class FidTidArray
    {
        private readonly List<FidTidPair> pairs = new List<FidTidPair>();

        public void Add(FidTidPair pair) => pairs.Add(pair);

        /// <summary>The class ids, each once in the order first added; null when the list is empty.</summary>
        public void GetTids(out long[] tids)
        {
            tids = pairs.Count == 0 ? null : pairs.Select(p => p.Tid).Distinct().ToArray();
        }

        /// <summary>The feature ids of the class id; null when it has none.</summary>
        public void GetFidsOfTid(long tid, ref long[] fids)
        {
            long[] ofTid = pairs.Where(p => p.Tid == tid).Select(p => p.Fid).ToArray();
            fids = ofTid.Length == 0 ? null : ofTid;
        }
    }
}
