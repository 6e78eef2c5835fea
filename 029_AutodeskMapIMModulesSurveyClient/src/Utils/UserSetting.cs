using System.Reflection;
using System.Security.Permissions;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.UserControls.Utils;
using Autodesk.Map.IM.Settings;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{

    /// <summary>
    /// This class represents the settings of the tab
    /// </summary>
    [SettingsThemaName(SETTING_THEMA)]
    public class UserSetting : SaveRestoreSettings
    {
        /// <summary>
        /// Stored values are keyed by this theme name. Changing it means previously saved
        /// preferences are no longer found.
        /// </summary>
        internal const string SETTING_THEMA = "Autodesk.Map.IM.Modules.Survey.Client";

        public UserSetting()
        {
            // Both panels default to expanded. These values apply until stored settings replace
            // them.
            MeasurementTachymeterExpanderIsExpanded = true;
            MeasurementTransformationExpanderIsExpanded = true;
        }

        /// <summary>
        /// Is the tachymeter exander expanded.
        /// </summary>
        [SettingsName]
        [Obfuscation(Exclude = true)]
        internal bool MeasurementTachymeterExpanderIsExpanded { get; set; }

        /// <summary>
        /// Is the transformation exander expanded.
        /// </summary>
        [SettingsName]
        [Obfuscation(Exclude = true)]
        internal bool MeasurementTransformationExpanderIsExpanded { get; set; }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>this instance</returns>
        [NotNull]
        internal static UserSetting GetInstance(Document document)
        {
            // Settings are scoped to the desktop user, so each user keeps their own layout.
            return GetInstance<UserSetting>(document, DefaultDependency);
        }

        /// <summary>
        /// Excluded from persistence. It only selects the scope and is not a preference itself.
        /// </summary>
        [SettingsIgnore]
        internal static Dependency DefaultDependency
        {
            get { return Dependency.DesktopUser; }
        }
    }

}
