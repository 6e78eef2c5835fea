// Stand-in for the map platform's event data of a bulk editing command: its global name and, at its end, whether it was cancelled.
using System;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapBulkCommandEventArgs : EventArgs
    {
        public AcMapBulkCommandEventArgs(string globalCmdName, bool commandWasCancelled)
        {
            GlobalCmdName = globalCmdName;
            CommandWasCancelled = commandWasCancelled;
        }

        public string GlobalCmdName { get; }

        public bool CommandWasCancelled { get; }
    }
}
