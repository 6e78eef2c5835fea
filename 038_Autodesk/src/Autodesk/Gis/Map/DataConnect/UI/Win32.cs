/*
 * Imports the User32 SendMessage function and holds the paint, scroll and list-view message
 * numbers passed to it. The static constructor sets these numbers before the struct is first used.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    internal struct Win32 
    {
        [DllImport("User32.dll")]
        [MethodImplAttribute(MethodImplOptions.ForwardRef)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        public static int LVM_FIRST;
        public static int LVM_SCROLL;
        public static int LVM_GETCOLUMNORDERARRAY;
        public static int INTERNAL_WM_PAINT;
        public static int INTERNAL_WM_HSCROLL;
        public static int INTERNAL_WM_VSCROLL;

        static Win32()
        {
            INTERNAL_WM_VSCROLL = 0x0115;
            INTERNAL_WM_HSCROLL = 0x0114;
            INTERNAL_WM_PAINT = 0x000f;
            LVM_FIRST = 0x1000;      // ListView messages
            // LVM_FIRST + 20 gives 0x1014. LVM_GETCOLUMNORDERARRAY below works the same way:
            // 0x1000 + 59 gives 0x103B.
            LVM_SCROLL = LVM_FIRST + 20;
            LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59;
        }
    }
}
