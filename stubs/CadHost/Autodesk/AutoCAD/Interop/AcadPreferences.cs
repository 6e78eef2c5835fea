// Stand-in for the CAD host's automation preferences object (only the open/save page is used).
namespace Autodesk.AutoCAD.Interop
{
    public interface AcadPreferences
    {
        AcadPreferencesOpenSave OpenSave { get; }
    }
}
