// Stand-in for the framework's settings dependency: where a setting is looked up, and whose settings a saved value belongs to.
namespace Autodesk.Map.IM.Settings
{
    public enum Dependency
    {
        /// <summary>The setting's own level, else the standard one.</summary>
        FallbackStandard,

        /// <summary>The user of the desktop, for every document.</summary>
        DesktopUser
    }
}
