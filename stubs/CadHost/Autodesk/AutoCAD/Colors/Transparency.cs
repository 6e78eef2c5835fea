// Stand-in for the CAD host's transparency, made from an alpha value.
namespace Autodesk.AutoCAD.Colors
{
    public struct Transparency
    {
        public Transparency(byte alpha)
        {
        }
    }
}
