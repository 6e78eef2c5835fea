// Stand-in for the framework's cancelable event data (a handler sets Cancel to stop what is about to happen).
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class CancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
