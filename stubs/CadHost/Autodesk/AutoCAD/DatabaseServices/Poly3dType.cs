// Stand-in for the CAD host's 3D polyline kinds.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Poly3dType
    {
        SimplePoly
    }
}
