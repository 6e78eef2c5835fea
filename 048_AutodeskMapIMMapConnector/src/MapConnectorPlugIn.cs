using System;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map.MapServices.MapInterfaceService;
using Autodesk.Map.IM.Map.MapServices.SelectionService;
using Autodesk.Map.IM.MapConnector.MapInterfaceService;
using Autodesk.Map.IM.MapConnector.SelectionService;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Joins the map connector to the application: registers the map interface service, the map document service and
    /// the selection service (which reads the map interface when it is made), each only where none is registered yet.
    /// </summary>
    public class MapConnectorPlugIn : ApplicationPlugIn
    {
        public override void OnPreLoad(object sender, EventArgs e)
        {
            if (Application.Services.GetService(typeof(IMapInterfaceService)) == null)
            {
                Application.Services.RegisterService(new MapGwsInterfaceService(Application));
            }
            if (Application.Services.GetService(typeof(Map.MapServices.MapDocumentService.IMapDocumentService)) == null)
            {
                MapDocumentService.MapDocumentService.RegisterService(Application);
            }
            if (Application.Services.GetService(typeof(ISelectionService)) == null)
            {
                Application.Services.RegisterService(new MapSelectionService(Application));
            }
            base.OnPreLoad(sender, e);
        }

        /// <summary>Removes and disposes only the services of the map connector's own classes.</summary>
        public override void OnUnload(object sender, EventArgs e)
        {
            IService selection = Application.Services.GetService(typeof(ISelectionService));
            if (selection is MapSelectionService)
            {
                Application.Services.DeregisterService(selection);
                selection.Dispose();
            }
            MapDocumentService.MapDocumentService.UnregisterService(Application);
            IService mapInterface = Application.Services.GetService(typeof(IMapInterfaceService));
            if (mapInterface is MapGwsInterfaceService)
            {
                Application.Services.DeregisterService(mapInterface);
                mapInterface.Dispose();
            }
            base.OnUnload(sender, e);
        }
    }
}
