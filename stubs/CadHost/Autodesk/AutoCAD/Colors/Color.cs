// Stand-in for the CAD host's colour: made from red, green and blue; its red is kept.
namespace Autodesk.AutoCAD.Colors
{
    public class Color
    {
        private Color(byte red)
        {
            Red = red;
        }

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(red);

        public byte Red { get; }
    }
}
