// Stand-in for the framework's event data of an inserted or updated feature: the feature (or only its id), the rules' data of the edit, and whether a cloning made it.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Events
{
    public class FeatureEventArgs : EventArgs, IDataContainer
    {
        public FeatureEventArgs(long fid)
        {
            FID = fid;
        }

        public FeatureEventArgs(Feature feature)
            : this(feature, null, false, false)
        {
        }

        public FeatureEventArgs(Feature feature, IDictionary<string, object> dataDictionary, bool undoing, bool cloning)
            : this(feature.FID)
        {
            Feature = feature;
            DataDictionary = dataDictionary;
            Cloning = cloning;
        }

        public long FID { get; }

        /// <summary>The feature; null when only its id is told.</summary>
        public Feature Feature { get; }

        public FeatureClass FeatureClass => Feature?.FeatureClass;

        public IDictionary<string, object> DataDictionary { get; }

        public bool Cloning { get; }
    }
}
