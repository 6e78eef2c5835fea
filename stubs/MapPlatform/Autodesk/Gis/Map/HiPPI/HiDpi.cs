// Stand-in for the map platform's high-DPI helper: scale factors of the screen and images scaled by them.
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.HiPPI
{
    public static class HiDpi
    {
        private static double? xScale, yScale;

        /// <summary>The horizontal DPI over 96 (1.5 at 144 DPI); 1 where no screen can be asked.</summary>
        public static double GetMonitorDpiXScale(IntPtr monitor)
        {
            if (xScale == null) ReadScales();
            return xScale.Value;
        }

        public static double GetMonitorDpiYScale(IntPtr monitor)
        {
            if (yScale == null) ReadScales();
            return yScale.Value;
        }

        public static double GetDpiScalingValue() => GetMonitorDpiXScale(IntPtr.Zero);

        private static void ReadScales()
        {
            try
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    xScale = graphics.DpiX / 96.0;
                    yScale = graphics.DpiY / 96.0;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is TypeInitializationException || ex is ExternalException || ex is NotSupportedException)
            {
                xScale = yScale = 1.0;
            }
        }

        /// <summary>The image scaled by the factors; no image stays none.</summary>
        public static Image StretchBitmap(Image image, double xFactor, double yFactor)
        {
            if (image == null) return null;
            int width = (int)Math.Round(image.Width * xFactor), height = (int)Math.Round(image.Height * yFactor);
            var bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.DrawImage(image, 0, 0, width, height);
            return bitmap;
        }

        /// <summary>Gives the error provider its icon at the screen's scale.</summary>
        public static void LoadErrorIconDPIAware(ErrorProvider errorProvider)
        {
            int size = (int)Math.Round(16 * GetDpiScalingValue());
            errorProvider.Icon = new Icon(SystemIcons.Error, size, size);
        }
    }
}
