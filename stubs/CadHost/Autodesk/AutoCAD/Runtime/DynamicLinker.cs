// Stand-in for the CAD host's module linker: the product's language.
using System.Globalization;

namespace Autodesk.AutoCAD.Runtime
{
    public class DynamicLinker
    {
        internal DynamicLinker() { }

        /// <summary>The language id of the product, the host's user interface culture.</summary>
        public int ProductLcid => CultureInfo.CurrentUICulture.LCID;
    }
}
