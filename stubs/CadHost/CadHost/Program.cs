// Stand-in for the CAD host's program start: opens a first drawing, loads the assemblies named in its configuration file and reads commands from standard input.
using System;
using System.Reflection;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    public static class Program
    {
        public static int Main()
        {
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
