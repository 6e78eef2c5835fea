// Stand-in for the framework's event data of a deleted feature: its id.
using System;

namespace Autodesk.Map.IM.Events
{
    public class FidEventArgs : EventArgs
    {
        public FidEventArgs(long fid)
        {
            FID = fid;
        }

        public long FID { get; }
    }
}
