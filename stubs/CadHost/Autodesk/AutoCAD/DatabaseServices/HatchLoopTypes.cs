// Stand-in for the CAD host's kinds of hatch boundary loops.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    [Flags]
    public enum HatchLoopTypes
    {
        Default = 0,
        External = 1,
        Outermost = 16
    }
}
