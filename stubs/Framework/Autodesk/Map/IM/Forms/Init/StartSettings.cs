// Stand-in for the framework's start settings (real start code): the database file, the part assemblies and the report and Oracle folders, read from the program's config file beside the exe.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Map.IM.Config;

namespace Autodesk.Map.IM.Forms.Init
{
    public static class StartSettings
    {
        /// <summary>The workspace's SQLite database file (setting "Database"), relative to the install folder or absolute; or its Oracle schema as "Service=SERVICE;Username=USER".</summary>
        public static string DatabaseFile { get; set; } = ConfigurationManager.AppSettings["Database"];

        /// <summary>The part assemblies whose plug-ins are loaded (setting "PlugIns", separated by ';').</summary>
        public static string PlugIns { get; set; } = ConfigurationManager.AppSettings["PlugIns"];

        /// <summary>The folder of the report files (setting "ReportDirectory"), relative to the install folder or absolute.</summary>
        public static string ReportDirectory { get; set; } = ConfigurationManager.AppSettings["ReportDirectory"] ?? "Reports";

        /// <summary>The folder where the Oracle schemas stand as SQLite files (setting "OracleDirectory"), relative to the install folder or absolute.</summary>
        public static string OracleDirectory { get; set; } = ConfigurationManager.AppSettings["OracleDirectory"] ?? "Oracle";

        public static string ResolvePath(string path)
        {
            return Path.Combine(InstallationInfo.RootDirectory.FullName, path);
        }

        internal static IList<Assembly> LoadPlugInAssemblies()
        {
            return (PlugIns ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => Assembly.LoadFrom(ResolvePath(name.Trim())))
                .ToList();
        }
    }
}
