using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map.MapServices.MapEditorService;
using Autodesk.Map.IM.Map.MapServices.MapSelectionService;
using Autodesk.Map.IM.Services;
using IMap = Autodesk.Map.IM.Map.MapServices.MapDocumentService;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Represents a map window plug-in.
    /// </summary>
    public class AutoCADEditorPlugIn : ApplicationPlugIn
    {
        /// <summary>
        /// This method is called when the plug-in gets loaded.
        /// In this stage the plug-in only registers the editor service to the service registry
        /// if no other plug-in has registered one.
        /// </summary>
        /// <param name="sender">Event source, ie. the application</param>
        /// <param name="e">This will always be system EventArgs.Empty</param>
        public override void OnPreLoad(Object sender, EventArgs e)
        {
            // Only registers the editor service if none exists, so an earlier plug-in or the
            // default loader keeps its own.
            IService service = Application.Services.GetService(typeof(IMapEditorService));
            // Are we the first to come here?
            if (object.ReferenceEquals(null, service))
            {
                // Yes.. the editor service was not registered by any other plug-in or the default loader which means
                // that this plug-in must take that role.
                Application.Services.RegisterService(new MapEditorService.AutoCADEditorService(Application));
            }

            // The base call comes after registration so the service is available to whatever the
            // base load does.
            base.OnPreLoad(sender, e);
        }

        /// <summary>
        /// Called when the application is unloaded.
        /// </summary>
        /// <param name="sender">Event source, ie. the application</param>
        /// <param name="e">This will always be system EventArgs.Empty</param>
        public override void OnUnload(Object sender, EventArgs e)
        {
            IService service = Application.Services.GetService(typeof(IMapEditorService));

            // Was the registered editor service ours?
            if (service is MapEditorService.AutoCADEditorService)
            {
                Application.Services.DeregisterService(service);
            }

            base.OnUnload(sender, e);
        }

    }
}
