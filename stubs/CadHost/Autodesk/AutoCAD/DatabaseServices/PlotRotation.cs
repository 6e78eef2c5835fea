// Stand-in for the CAD host's paper rotation (counter-clockwise).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotRotation
    {
        Degrees000 = 0,
        Degrees090 = 1
    }
}
