// Stand-in for the map platform's error stack: the messages pushed for the user (those of ManagedInternal.ErrorStackWrapper), printed to the host's command line.
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entries = ManagedInternal.ErrorStackWrapper.ErrorStack;

namespace Autodesk.Gis.Map.Utilities
{
    public class ErrorStack
    {
        internal ErrorStack()
        {
        }

        public int EntriesCount => Entries.Entries.Count;

        /// <summary>Prints the message and the stacked messages, the last pushed first, to the active drawing's command line, and empties the stack.</summary>
        public void Print(string message)
        {
            var editor = AcApplication.DocumentManager.MdiActiveDocument?.Editor;
            editor?.WriteMessage("\n" + message);
            while (Entries.Entries.Count > 0)
            {
                string entry = Entries.Entries.Pop();
                editor?.WriteMessage("\n" + entry);
            }
        }
    }
}
