// Stand-in for the CAD host's display state of a customization element.
using System;

namespace Autodesk.AutoCAD.Customization
{
    [Flags]
    public enum YesNoIgnoreToggle
    {
        Yes = 1,
        No = 2,
        Toggle = 8,
    }
}
