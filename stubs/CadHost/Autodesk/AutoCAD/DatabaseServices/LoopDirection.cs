// Stand-in for the CAD host's multi-polygon loop directions.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum LoopDirection
    {
        Exterior
    }
}
