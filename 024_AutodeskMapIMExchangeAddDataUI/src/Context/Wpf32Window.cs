/*
 * Exposes a WPF window's native handle as a WinForms IWin32Window so it can be passed where
 * WinForms expects a window.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Ink;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    internal class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        private IntPtr _handle;

        public IntPtr Handle
        {
            get { return _handle; }
        }

        public Wpf32Window(Window wpfWindow)
        {
            // The handle is read once; a window without a handle yet gives IntPtr.Zero.
            _handle = new WindowInteropHelper(wpfWindow).Handle;
        }
    }
}
