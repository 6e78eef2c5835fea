// Stand-in for the CAD host's plot area type.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotType
    {
    }
}
