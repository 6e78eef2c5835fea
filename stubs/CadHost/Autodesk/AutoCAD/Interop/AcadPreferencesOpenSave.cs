// Stand-in for the CAD host's open/save preferences: the incremental save percentage.
namespace Autodesk.AutoCAD.Interop
{
    public interface AcadPreferencesOpenSave
    {
        int IncrementalSavePercent { get; set; }
    }
}
