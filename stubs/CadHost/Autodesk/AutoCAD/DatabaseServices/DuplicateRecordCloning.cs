// Stand-in for the CAD host's handling of a cloned record whose name the target table holds already.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DuplicateRecordCloning
    {
        Replace
    }
}
