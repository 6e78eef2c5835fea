using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.CommandRegistry.AutoCAD;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;
using System;

namespace Autodesk.Map.IM.CommandRegistry.AutoCAD
{
    /// <summary>
    /// Host-specific plug-in that replaces the default command registry with the AutoCAD one, but
    /// only when the running product is the CAD host.
    /// </summary>
    public class AutoCADCommandRegistryPlugIn : ApplicationPlugIn
    {
        public override void OnLoad(object sender, EventArgs e)
        {
            // In any other product the default registry stays in place and the base initialization
            // is skipped as well.
            if (ProductInfo.CurrentlyRunning != Product.Desktop) { return; }

            // stop the service if it is default.
            IService registered = Application.Services.GetService(typeof(ICommandRegistry));
            // A default registry is removed so the host registry can take its place; any other
            // registered implementation is kept as it is.
            if (registered is DefaultCommandRegistry)
            {
                Application.Services.DeregisterService(registered);
                registered = null;
            }

            // create service if neccessarry
            if (ReferenceEquals(null, registered))
            {
                // Only reached when nothing is registered after the swap, so an existing
                // non-default registry is never replaced.
                Application.Services.RegisterService(new CommandRegistry(Application), true, true);
            }

            // calls Initialize of the PlugIn
            base.OnLoad(sender, e);
        }

        /// <summary>
        /// Unload removes only this plug-in's own registry type, so a registry that someone else
        /// registered survives.
        /// </summary>
        public override void OnUnload(object sender, EventArgs e)
        {
            // stop the service if it is our implementation
            IService registered = Application.Services.GetService(typeof(ICommandRegistry));
            if (registered is CommandRegistry)
            {
                Application.Services.DeregisterService(registered);
            }

            // calls Uninitialize of the PlugIn
            base.OnUnload(sender, e);
        }
    }
}
