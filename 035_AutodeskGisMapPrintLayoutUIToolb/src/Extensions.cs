using System;
using System.Linq;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.PrintLayout.UI.Toolbar
{
    /// <summary>
    /// Window handle helpers of the toolbar, resolved through the windows of this process.
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// Whether the handle names a window of this process.
        /// </summary>
        public static bool IsValidWindowHandle(IntPtr handle)
        {
            return handle != IntPtr.Zero && Control.FromHandle(handle) != null;
        }

        /// <summary>
        /// Handle of the window that has keyboard focus, zero when none has.
        /// </summary>
        public static IntPtr GetFocusedWindow()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control control = form;
                while (control != null && !control.Focused)
                {
                    control = control.Controls.Cast<Control>().FirstOrDefault(child => child.ContainsFocus);
                }
                if (control != null)
                {
                    return control.Handle;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Gives keyboard focus to the window with this handle.
        /// </summary>
        public static void SetFocusByHandle(IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            if (control != null)
            {
                control.Focus();
            }
        }
    }
}
