/*
 * Loads the plug-in assembly named by a position finder entry from a working directory and asks
 * its class for a geometry. The class is looked up as Namespace.ClassName, ignoring case. For
 * example, Namespace "A.B" and ClassName "Finder" give "A.B.Finder".
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.FeatureSearch
{
    internal class PlugInHandler
    {
        readonly string workingDirectory;
        readonly PositionFinderEntry pfEntry;

        public PlugInHandler(string workingDirectory, PositionFinderEntry pfEntry)
        {
            this.workingDirectory = workingDirectory;
            this.pfEntry = pfEntry;
            // Appending the backslash lets the assembly name be concatenated directly into a file
            // path.
            if (!this.workingDirectory.EndsWith("\\"))
            {
                this.workingDirectory += "\\";
            }
        }

        public Geometry GetGeometry(string[] parameters)
        {
            if (pfEntry.GuiType != PositionFinderEntry.GUITypeEnum.PlugIn)
            {
                throw new ArgumentException("Wrong Gui Type!");
            }

            // A missing assembly file, an unknown class or a class not implementing IPlugIn all
            // yield null rather than an exception.
            if (!File.Exists(workingDirectory + pfEntry.AssemblyName))
            {
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(workingDirectory + pfEntry.AssemblyName);
            string classInfo = pfEntry.Namespace + "." + pfEntry.ClassName;
            Type type;
            try
            {
                type = assembly.GetType(classInfo, true, true);
            }
            catch (TypeLoadException)
            {
                return null;
            }
            Geometry geometry = null;
            IPlugIn plugIn = Activator.CreateInstance(type) as IPlugIn;
            if (plugIn != null)
            {
                geometry = plugIn.GetGeometry(parameters);
            }
            return geometry;
        }
    }
}
