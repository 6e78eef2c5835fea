// Stand-in for the CAD host's window wrapper: a document window and its handle.
using System;

namespace Autodesk.AutoCAD.Windows
{
    public class Window
    {
        public Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
