// Stand-in for the CAD host's units of a paper.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotPaperUnit
    {
        Inches = 0,
        Millimeters = 1,
        Pixels = 2
    }
}
