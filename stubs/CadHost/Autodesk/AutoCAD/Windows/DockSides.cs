// Stand-in for the CAD host's docking sides of a palette set.
using System;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides
    {
        None = 0
    }
}
