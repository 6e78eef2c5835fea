// Stand-in for the CAD host's window wrapper: a title, a handle, and the place, size and state the window is given
// (in device-independent units); the console host shows no window of its own.
using System;
using System.Threading;

namespace Autodesk.AutoCAD.Windows
{
    public class Window
    {
        private static int lastHandle;
        private readonly IntPtr handle = new IntPtr(Interlocked.Increment(ref lastHandle));

        public enum State
        {
            Normal,
            Minimized,
            Maximized
        }

        public string Text { get; set; }

        /// <summary>A number of its own for each window, as the window system would give it.</summary>
        public IntPtr Handle => handle;

        public System.Windows.Point DeviceIndependentLocation { get; set; }

        /// <summary>The window's size; a new one fills the 1000 x 750 screen of the console host.</summary>
        public System.Windows.Size DeviceIndependentSize { get; set; } = new System.Windows.Size(1000, 750);

        public State WindowState { get; set; } = State.Normal;
    }
}
