// Stand-in for the CAD host's preferences held in memory (the automation Preferences object).
using Autodesk.AutoCAD.Interop;

namespace CadHost
{
    internal class Preferences : AcadPreferences, AcadPreferencesOpenSave
    {
        public AcadPreferencesOpenSave OpenSave => this;

        /// <summary>The host's default: half of a drawing may be wasted space before a full save.</summary>
        public int IncrementalSavePercent { get; set; } = 50;
    }
}
