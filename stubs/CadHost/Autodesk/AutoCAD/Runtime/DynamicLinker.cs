// Stand-in for the CAD host's module linker: the product's language and the loaded modules.
using System.Globalization;

namespace Autodesk.AutoCAD.Runtime
{
    public class DynamicLinker
    {
        internal DynamicLinker() { }

        /// <summary>The language id of the product, the host's user interface culture.</summary>
        public int ProductLcid => CultureInfo.CurrentUICulture.LCID;

        /// <summary>True when an assembly of that file name is loaded.</summary>
        public bool IsModuleLoaded(string moduleName)
        {
            foreach (System.Reflection.Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.IsDynamic && string.Equals(System.IO.Path.GetFileName(assembly.Location), moduleName, System.StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>A loaded assembly cannot leave the host's process: false.</summary>
        public bool UnloadModule(string moduleName, bool bDeleteDisplayName) => false;
    }
}
