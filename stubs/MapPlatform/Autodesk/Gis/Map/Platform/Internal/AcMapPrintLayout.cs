// Stand-in for the map platform's print layout services: a layout viewport is made to show a map.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public static class AcMapPrintLayout
    {
        public static void AssociateViewportWithMap(ObjectId viewportId, AcMapMap map)
        {
            if (viewportId.IsNull || !(viewportId.GetObject(OpenMode.ForRead) is Viewport))
                throw new OSGeo.MapGuide.MgException("Not a viewport: " + viewportId);
            AcMapMapViewport.Associate(viewportId, map);
        }
    }
}
