// Stand-in for the framework's installation information: the install folder and the client culture.
using System;
using System.Globalization;
using System.IO;

namespace Autodesk.Map.IM.Config
{
    public static class InstallationInfo
    {
        /// <summary>The folder the running program was started from.</summary>
        public static DirectoryInfo RootDirectory
        {
            get { return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); }
        }

        /// <summary>The per-user product key of the host the framework runs in.</summary>
        public static string RegistryRoot { get; set; }

        /// <summary>Whether the administration tools are installed (setting "AdminIsInstalled" of the program's configuration file).</summary>
        public static bool AdminIsInstalled
        {
            get
            {
                bool installed;
                return bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["AdminIsInstalled"], out installed) && installed;
            }
        }

        public static CultureInfo ClientCultureInfo
        {
            get { return CultureInfo.CurrentUICulture; }
        }
    }
}
