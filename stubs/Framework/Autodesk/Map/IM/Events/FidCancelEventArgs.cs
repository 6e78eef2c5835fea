// Stand-in for the framework's event data before a feature is deleted: a handler may cancel the delete and keep data for the after-event.
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Events
{
    public class FidCancelEventArgs : FidEventArgs
    {
        public FidCancelEventArgs(FeatureClass featureClass, long fid, bool undoing)
            : base(featureClass, fid, new Dictionary<string, object>(), undoing)
        {
        }

        public bool Cancel { get; set; }
    }
}
