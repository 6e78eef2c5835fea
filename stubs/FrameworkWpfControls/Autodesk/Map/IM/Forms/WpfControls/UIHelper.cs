// Stand-in for the framework's UI helpers.
using System.ComponentModel;

namespace Autodesk.Map.IM.Forms.WpfControls
{
    public static class UIHelper
    {
        /// <summary>True while a designer (not the program) creates the controls.</summary>
        public static bool IsInDesignModeStatic
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
    }
}
