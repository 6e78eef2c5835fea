// Stand-in for the CAD host's kinds of hatch boundary loop.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchLoopTypes
    {
        Default = 0,
        External = 1,
        Outermost = 16
    }
}
