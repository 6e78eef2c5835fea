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

        public static CultureInfo ClientCultureInfo
        {
            get { return CultureInfo.CurrentUICulture; }
        }
    }
}
