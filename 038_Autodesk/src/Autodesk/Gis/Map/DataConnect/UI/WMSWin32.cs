/*
 * Declares Win32 list-view and header message identifiers and two SendMessage P/Invoke overloads,
 * one passing an LVCOLUMN by reference and one passing raw pointers. Several constants are offsets
 * from a base value; for example, LVM_GETCOLUMNORDERARRAY is 0x1000 + 59, which is 0x103B.
 */
using System;
using System.Runtime.InteropServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    internal struct WMSWin32
    {
        #region Constants
        public static int LVM_FIRST = 0x1000;
        public static int LVM_GETCOLUMNORDERARRAY = (LVM_FIRST + 59);
        public static uint LVM_GETHEADER = (uint)0x1000+31;
        public static uint HDM_SETIMAGELIST = (uint)0x1200 + 8;
        public static uint LVM_SETCOLUMN = (uint)LVM_FIRST + 26;
        public static uint LVCF_FMT = 0x0001;
        public static uint LVCF_IMAGE = 0x0010;
        public static int LVCFMT_IMAGE = 0x0800;
        #endregion Constants

        #region Functions
        [DllImport("User32", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam,ref LVCOLUMN lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg,
            IntPtr wParam, IntPtr lParam);
        #endregion Functions
    }
}
