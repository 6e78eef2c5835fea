// Stand-in for the map platform's utilities: the editor of the active drawing.
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.Gis.Map.Platform.Utils
{
    public static class Util
    {
        /// <summary>The editor of the active drawing; null when no drawing is open.</summary>
        public static Editor AcadEditor => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
    }
}
