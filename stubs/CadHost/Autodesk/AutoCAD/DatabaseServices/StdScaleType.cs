// Stand-in for the CAD host's standard plot scales.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum StdScaleType
    {
    }
}
