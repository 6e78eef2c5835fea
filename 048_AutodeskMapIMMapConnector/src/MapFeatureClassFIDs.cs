using System.Collections;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Feature ids grouped by their feature class. Ids whose class is not known are grouped under a null class; they are
    /// resolved to classes through the connection where they are used.
    /// </summary>
    public class MapFeatureClassFIDs : IEnumerable<KeyValuePair<FeatureClass, ICollection<long>>>
    {
        private readonly List<KeyValuePair<FeatureClass, ICollection<long>>> groups = new List<KeyValuePair<FeatureClass, ICollection<long>>>();

        /// <summary>Adds the ids to the group of the class (null: of unknown class), each id once.</summary>
        public void Add(FeatureClass featureClass, IEnumerable<long> fids)
        {
            ICollection<long> group = null;
            foreach (KeyValuePair<FeatureClass, ICollection<long>> pair in groups)
            {
                if (ReferenceEquals(pair.Key, featureClass))
                    group = pair.Value;
            }
            if (group == null)
            {
                group = new List<long>();
                groups.Add(new KeyValuePair<FeatureClass, ICollection<long>>(featureClass, group));
            }
            foreach (long fid in fids)
            {
                if (!group.Contains(fid))
                    group.Add(fid);
            }
        }

        public IEnumerator<KeyValuePair<FeatureClass, ICollection<long>>> GetEnumerator() => groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
