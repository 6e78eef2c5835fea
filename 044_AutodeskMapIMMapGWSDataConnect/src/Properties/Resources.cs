// Strongly typed access to the part's string resources (Resources.resx).
namespace Autodesk.Map.IM.Map.GWS.DataConnect.Properties
{
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Map.GWS.DataConnect.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Industry model connection</summary>
        internal static string Title => ResourceManager.GetString("Title", Culture);
        /// <summary>Looks up a localized string similar to Connects to an industry model document on an Oracle service.</summary>
        internal static string Description => ResourceManager.GetString("Description", Culture);
        /// <summary>Looks up a localized string similar to Industry Model</summary>
        internal static string Company => ResourceManager.GetString("Company", Culture);
        /// <summary>Looks up a localized string similar to 3.2</summary>
        internal static string Version => ResourceManager.GetString("Version", Culture);
        /// <summary>Looks up a localized string similar to Connection error</summary>
        internal static string ErrorBoxCaption => ResourceManager.GetString("ErrorBoxCaption", Culture);
        /// <summary>Looks up a localized string similar to The connection could not be opened.</summary>
        internal static string ErrorConnectionOpen => ResourceManager.GetString("ErrorConnectionOpen", Culture);
        /// <summary>Looks up a localized string similar to The Oracle database reported an error.</summary>
        internal static string ErrorOracle => ResourceManager.GetString("ErrorOracle", Culture);
        /// <summary>Looks up a localized string similar to The user name or password is not valid.</summary>
        internal static string ErrorOracleInvalidUser => ResourceManager.GetString("ErrorOracleInvalidUser", Culture);
        /// <summary>Looks up a localized string similar to The service name cannot be resolved.</summary>
        internal static string ErrorOracleTns => ResourceManager.GetString("ErrorOracleTns", Culture);
        /// <summary>Looks up a localized string similar to The data provider could not be initialized.</summary>
        internal static string ErrorProviderInit => ResourceManager.GetString("ErrorProviderInit", Culture);
        /// <summary>Looks up a localized string similar to An unknown error occurred.</summary>
        internal static string ErrorUnknown => ResourceManager.GetString("ErrorUnknown", Culture);
        /// <summary>Looks up a localized string similar to A system error occurred.</summary>
        internal static string ErrorUnkownSystem => ResourceManager.GetString("ErrorUnkownSystem", Culture);
        /// <summary>Looks up a localized string similar to Enter a service name.</summary>
        internal static string ValidationServiceName => ResourceManager.GetString("ValidationServiceName", Culture);
        /// <summary>Looks up a localized string similar to Enter a user name.</summary>
        internal static string ValidationTbsysName => ResourceManager.GetString("ValidationTbsysName", Culture);
        /// <summary>Looks up a localized string similar to Enter a password.</summary>
        internal static string ValidationTbsysPassword => ResourceManager.GetString("ValidationTbsysPassword", Culture);
        /// <summary>Looks up a localized string similar to The data connect folder is not available.</summary>
        internal static string sDataConnectFolderNotAvaible => ResourceManager.GetString("sDataConnectFolderNotAvaible", Culture);
    }
}
