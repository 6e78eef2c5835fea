using System.Configuration;

namespace Autodesk.IndustryModelDataEditor.Properties
{
    /// <summary>
    /// The editor's application settings, read from the config file beside the exe.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The folder the embedded drawing engine is started from.</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string RealDWGRootFolder
        {
            get { return (string)this["RealDWGRootFolder"]; }
        }
    }
}
