// Stand-in for the CAD host's standard plot scales (those the plot code uses).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum StdScaleType
    {
        StdScale1To1 = 16
    }
}
