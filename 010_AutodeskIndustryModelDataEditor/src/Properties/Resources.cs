/*
 * Gives lazy access to the editor's localized strings through one shared ResourceManager.
 */
using System.Globalization;
using System.Resources;

namespace Autodesk.IndustryModelDataEditor.Properties
{
    /// <summary>
    /// The editor's localized strings (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use from this assembly's embedded Resources table.
                return resourceManager ?? (resourceManager = new ResourceManager("Autodesk.IndustryModelDataEditor.Properties.Resources", typeof(Resources).Assembly));
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string UpdateMetricsExpMsg
        {
            // A null Culture makes the lookup use the current UI culture.
            get { return ResourceManager.GetString("UpdateMetricsExpMsg", Culture); }
        }
    }
}
