// Stand-in for the framework's feature ids grouped by feature class, as the map shows or zooms to them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Map.MapLogic
{
    public class MapFeatureClassFIDs : IEnumerable<FcFidPair>
    {
        private readonly List<FcFidPair> pairs = new List<FcFidPair>();

        /// <summary>Adds the pair unless the same class and id are there.</summary>
        public void Add(FcFidPair pair)
        {
            if (!pairs.Any(p => ReferenceEquals(p.FeatureClass, pair.FeatureClass) && p.FID == pair.FID))
                pairs.Add(pair);
        }

        public IEnumerator<FcFidPair> GetEnumerator() => pairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
