// Stand-in for the CAD host's paper rotation.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotRotation
    {
    }
}
