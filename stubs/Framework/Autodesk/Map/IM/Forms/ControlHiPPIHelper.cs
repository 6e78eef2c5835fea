// Stand-in for the framework's high-DPI helper: the screen's DPI against the 96 DPI that forms are laid out for, and the scaling of controls under a higher one.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms
{
    public static class ControlHiPPIHelper
    {
        public const float StandardDPIX = 96f;

        public const float StandardDPIY = 96f;

        /// <summary>Whether the screen has more dots per inch than the standard.</summary>
        public static bool IsHiPPI
        {
            get
            {
                SizeF scale = Scale();
                return scale.Width > 1 || scale.Height > 1;
            }
        }

        /// <summary>Scales the control's child controls by the screen's DPI over the standard DPI.</summary>
        public static void ResizeControlsUnderHiPPI(this Control control)
        {
            SizeF scale = Scale();
            foreach (Control child in control.Controls)
                child.Scale(scale);
        }

        private static SizeF Scale()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                return new SizeF(graphics.DpiX / StandardDPIX, graphics.DpiY / StandardDPIY);
        }
    }
}
