// Stand-in for the CAD host's program start: opens a first drawing, loads the assemblies named in CadHost.settings and reads commands from standard input.
using System;
using System.IO;
using System.Reflection;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    public static class Program
    {
        /// <summary>Arguments: optionally the settings file; by default CadHost.settings beside the program.</summary>
        public static int Main(string[] args)
        {
            string settingsFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CadHost.settings");
            if (File.Exists(settingsFile)) Host.ReadSettings(settingsFile);
            CoreApplication.DocumentManager.Add(null);
            foreach (string assemblyFile in Host.AssembliesToLoad)
            {
                try { Host.Load(Assembly.LoadFrom(assemblyFile)); }
                catch (Exception ex) { Console.Error.WriteLine("Cannot load " + assemblyFile + ": " + ex.Message); }
            }
            Host.Run(Console.In);
            Host.Quit();
            return 0;
        }
    }
}
