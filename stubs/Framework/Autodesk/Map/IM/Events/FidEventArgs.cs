// Stand-in for the framework's event data of a deleted feature: its class and id and the rules' data of the edit.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Events
{
    public class FidEventArgs : EventArgs, IDataContainer
    {
        public FidEventArgs(long fid)
        {
            FID = fid;
        }

        public FidEventArgs(FeatureClass featureClass, long fid, IDictionary<string, object> dataDictionary)
            : this(featureClass, fid, dataDictionary, false)
        {
        }

        public FidEventArgs(FeatureClass featureClass, long fid, IDictionary<string, object> dataDictionary, bool undoing)
            : this(fid)
        {
            FeatureClass = featureClass;
            DataDictionary = dataDictionary;
        }

        public long FID { get; }

        /// <summary>The class of the feature; null when only its id is told.</summary>
        public FeatureClass FeatureClass { get; }

        public IDictionary<string, object> DataDictionary { get; }
    }
}
