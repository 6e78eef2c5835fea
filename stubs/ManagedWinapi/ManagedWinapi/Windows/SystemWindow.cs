// Stand-in for the window system's window: the console CAD host's desktop holds one top-level window, the host's main
// window, and inside it the client area ("MDIClient") that holds the drawing windows, as large as the host's screen
// (SCREENSIZE).
using System;
using Autodesk.AutoCAD.Geometry;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ManagedWinapi.Windows
{
    public class SystemWindow
    {
        private readonly SystemWindow[] children;

        private SystemWindow(IntPtr hwnd, string className, RECT rectangle, params SystemWindow[] children)
        {
            HWnd = hwnd;
            ClassName = className;
            Rectangle = rectangle;
            this.children = children;
        }

        public static SystemWindow[] AllToplevelWindows
        {
            get
            {
                var screen = (Point2d)CadApplication.GetSystemVariable("SCREENSIZE");
                var area = new RECT(0, 0, (int)screen.X, (int)screen.Y);
                var client = new SystemWindow(IntPtr.Zero, "MDIClient", area);
                return new[] { new SystemWindow(CadApplication.MainWindow.Handle, "CadHost", area, client) };
            }
        }

        public IntPtr HWnd { get; }

        public string ClassName { get; }

        public RECT Rectangle { get; }

        /// <summary>Every window below this one, children first.</summary>
        public SystemWindow[] AllChildWindows => children;
    }
}
