// Stand-in for the CAD host's hatch pattern kinds.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum HatchPatternType
    {
        PreDefined
    }
}
