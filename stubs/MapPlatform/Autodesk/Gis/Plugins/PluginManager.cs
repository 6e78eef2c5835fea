// Stand-in for the map platform's plug-in manager: finds plug-in types in the assemblies of a folder beside the host, creates them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Autodesk.Gis.Plugins
{
    public static class PluginManager
    {
        /// <summary>The trusted folder, relative to the installation folder (the host program's folder).</summary>
        public static string TrustPath { get; set; }

        /// <summary>
        /// The public classes that implement or derive from <paramref name="pluginType"/> in the assemblies
        /// of the trusted folder; an assembly that fails to load is skipped.
        /// </summary>
        public static Type[] LoadPlugins(PluginTrustLevel trustLevel, PluginCriteria criteria, Type pluginType)
        {
            var types = new List<Type>();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                (TrustPath ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder)) return types.ToArray();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] exported;
                try { exported = Assembly.LoadFrom(file).GetExportedTypes(); }
                catch (Exception ex) when (ex is BadImageFormatException || ex is FileLoadException || ex is ReflectionTypeLoadException || ex is TypeLoadException || ex is FileNotFoundException) { continue; }
                foreach (Type type in exported)
                {
                    if (type.IsClass && !type.IsAbstract && pluginType.IsAssignableFrom(type)) types.Add(type);
                }
            }
            return types.ToArray();
        }

        public static object CreateInstance(Type type) => Activator.CreateInstance(type);

        public static object CreateInstance(Type type, object[] args) => Activator.CreateInstance(type, args);
    }
}
