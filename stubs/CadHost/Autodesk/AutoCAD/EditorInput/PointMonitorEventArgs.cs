// Stand-in for the CAD host's point monitor event data.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PointMonitorEventArgs : EventArgs
    {
        public InputPointContext Context { get; }
    }
}
