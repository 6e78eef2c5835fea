// Stand-in for the CAD host's document lock modes.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode
    {
        NotLocked = 0,
        Read = 1,
        ProtectedAutoWrite = 4,
        AutoWrite = 8,
        Write = 16,
        ExclusiveWrite = 32
    }
}
