// Stand-in for the framework's list of features, held in memory.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    public class FeatureList : List<Feature>
    {
        public FeatureList()
        {
        }

        public FeatureList(params Feature[] features)
            : base(features)
        {
        }

        /// <summary>The FIDs of the features, in list order.</summary>
        public List<long> FIDs
        {
            get { return ConvertAll(f => f.FID); }
        }

    }
}
