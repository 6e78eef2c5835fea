// Stand-in for the framework's event data of an inserted or updated feature: its id.
using System;

namespace Autodesk.Map.IM.Events
{
    public class FeatureEventArgs : EventArgs
    {
        public FeatureEventArgs(long fid)
        {
            FID = fid;
        }

        public long FID { get; }
    }
}
