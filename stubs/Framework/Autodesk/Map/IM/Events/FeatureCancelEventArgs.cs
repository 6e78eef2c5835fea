// Stand-in for the framework's event data before a feature is inserted or updated: a handler may cancel the edit and keep data for the after-event.
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Events
{
    public class FeatureCancelEventArgs : FeatureEventArgs
    {
        public FeatureCancelEventArgs(Feature feature, bool cancel, bool undoing, bool cloning)
            : base(feature, new Dictionary<string, object>(), undoing, cloning)
        {
            Cancel = cancel;
        }

        public bool Cancel { get; set; }
    }
}
