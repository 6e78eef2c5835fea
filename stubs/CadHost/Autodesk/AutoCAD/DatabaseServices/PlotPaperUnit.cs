// Stand-in for the CAD host's paper unit.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotPaperUnit
    {
    }
}
