// Stand-in for the CAD host's DXF group codes.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DxfCode
    {
        Operator = -4,
        Start = 0,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001
    }
}
