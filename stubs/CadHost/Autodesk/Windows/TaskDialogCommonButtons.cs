// Stand-in for the CAD host's task dialog buttons (flags).
using System;

namespace Autodesk.Windows
{
    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Close = 16,
    }
}
