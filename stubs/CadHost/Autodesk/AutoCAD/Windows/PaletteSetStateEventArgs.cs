// Stand-in for the CAD host's palette set state change: the new state.
using System;

namespace Autodesk.AutoCAD.Windows
{
    public class PaletteSetStateEventArgs : EventArgs
    {
        public PaletteSetStateEventArgs(StateEventIndex newState)
        {
            NewState = newState;
        }

        public StateEventIndex NewState { get; }
    }
}
