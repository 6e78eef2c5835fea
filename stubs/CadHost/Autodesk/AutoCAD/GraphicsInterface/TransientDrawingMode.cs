// Stand-in for the CAD host's ways of drawing a transient graphic.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum TransientDrawingMode
    {
        Highlight
    }
}
