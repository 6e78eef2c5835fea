// Stand-in for the framework's settings dependency: where a setting is looked up, and whose settings a saved value belongs to.
namespace Autodesk.Map.IM.Settings
{
    public enum Dependency
    {
        /// <summary>The setting's own level, else the standard one.</summary>
        FallbackStandard,

        /// <summary>Kept for the whole machine.</summary>
        Global,

        /// <summary>Kept with the database.</summary>
        Database,

        /// <summary>The user of the desktop, for every document.</summary>
        DesktopUser,

        /// <summary>The version of the document and the drawing it is open in.</summary>
        VersionAndDrawing
    }
}
