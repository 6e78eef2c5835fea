// Stand-in for the CAD host's transparency: an alpha value.
namespace Autodesk.AutoCAD.Colors
{
    public struct Transparency
    {
        public Transparency(byte alpha)
        {
            Alpha = alpha;
        }

        public byte Alpha { get; }
    }
}
