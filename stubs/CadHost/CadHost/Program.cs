// Stand-in for the CAD host's program start: opens a first drawing, loads the assemblies named in its configuration file and reads commands from standard input.
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.Customization;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    public static class Program
    {
        public static int Main()
        {
            // MENUNAME: the main customization file without its .cuix; its default workspace is the current one.
            string menu = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Host.Setting("MenuName", "CadHost"));
            CoreApplication.SetSystemVariable("MENUNAME", menu);
            CoreApplication.SetSystemVariable("WSCURRENT", File.Exists(menu + ".cuix")
                ? new CustomizationSection(menu + ".cuix").Workspaces.Find(w => w.DefaultWorkspace)?.Name ?? string.Empty : string.Empty);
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
