// Stand-in for the CAD host's user interaction scope: while it lasts, the command line takes input for a modeless window.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class EditorUserInteraction : IDisposable
    {
        internal EditorUserInteraction()
        {
        }

        /// <summary>The console host has no window focus to hand back.</summary>
        public void Dispose()
        {
        }
    }
}
