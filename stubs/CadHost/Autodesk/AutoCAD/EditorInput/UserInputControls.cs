// Stand-in for the CAD host's input rules of a prompt.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80,
        NullResponseAccepted = 0x8,
        NoNegativeResponseAccepted = 0x4
    }
}
