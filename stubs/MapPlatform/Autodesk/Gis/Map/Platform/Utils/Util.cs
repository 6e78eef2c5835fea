// Stand-in for the map platform's utilities: the editor of the active drawing and the platform's resource service.
using Autodesk.AutoCAD.EditorInput;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Utils
{
    public static class Util
    {
        /// <summary>The editor of the active drawing; null when no drawing is open.</summary>
        public static Editor AcadEditor => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;

        /// <summary>The platform's resource service (the resources of the active drawing).</summary>
        public static MgResourceService ResourceService => (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
    }
}
