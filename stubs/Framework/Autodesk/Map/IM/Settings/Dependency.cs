// Stand-in for the framework's settings scope: whose settings a saved value belongs to.
namespace Autodesk.Map.IM.Settings
{
    public enum Dependency
    {
        /// <summary>The user of the desktop, for every document.</summary>
        DesktopUser
    }
}
