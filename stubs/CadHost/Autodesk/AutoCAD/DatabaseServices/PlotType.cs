// Stand-in for the CAD host's plot area kinds.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotType
    {
        Layout = 5
    }
}
