// Stand-in for the CAD host's colour: red, green and blue.
namespace Autodesk.AutoCAD.Colors
{
    public class Color
    {
        private Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public static Color FromRgb(byte red, byte green, byte blue) => new Color(red, green, blue);

        public byte Red { get; }

        public byte Green { get; }

        public byte Blue { get; }
    }
}
