// Stand-in for the CAD host's drawing file versions.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion
    {
        AC1027 = 31,
        Current = AC1027,
    }
}
