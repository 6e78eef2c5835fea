// Stand-in for the CAD host's begin-close event data: a handler may veto the close.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentBeginCloseEventArgs : EventArgs
    {
        public bool IsVetoed { get; private set; }

        public void Veto() => IsVetoed = true;
    }
}
