// Stand-in for the CAD host's command flags: kept with the registered command, the host runs every command the same way.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Session = 4,
        NoUndoMarker = 8,
    }
}
