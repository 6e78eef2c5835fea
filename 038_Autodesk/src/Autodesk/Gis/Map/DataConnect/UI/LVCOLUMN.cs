using System;
using System.Runtime.InteropServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The list view column record that WMSWin32.SendMessage passes to the list view.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct LVCOLUMN
    {
        public uint mask;
        public int fmt;
        public int cx;
        public IntPtr pszText;
        public int cchTextMax;
        public int iSubItem;
        public int iImage;
        public int iOrder;
    }
}
