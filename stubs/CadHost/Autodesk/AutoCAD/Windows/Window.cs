// Stand-in for the CAD host's window wrapper: a title and a handle; the console host shows no window of its own.
using System;

namespace Autodesk.AutoCAD.Windows
{
    public class Window
    {
        public string Text { get; set; }

        public IntPtr Handle => IntPtr.Zero;
    }
}
