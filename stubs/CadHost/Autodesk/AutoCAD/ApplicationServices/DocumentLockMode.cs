// Stand-in for the CAD host's document lock modes.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode
    {
        Read = 1,
        ProtectedAutoWrite = 4,
        Write = 16
    }
}
