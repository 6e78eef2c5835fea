// Stand-in for Dependency.
namespace Autodesk.Map.IM.Settings
{
    public enum Dependency
    {
    }
}
