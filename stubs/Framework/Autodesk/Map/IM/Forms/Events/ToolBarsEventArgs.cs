// Stand-in for the framework's toolbar-initialisation event data: the document's toolbars.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class ToolBarsEventArgs : EventArgs
    {
        public ToolBarsEventArgs(ToolBars toolBars)
        {
            ToolBars = toolBars;
        }

        public ToolBars ToolBars { get; }
    }
}
