using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Services;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.MapConnector.CommandDigitizeService;

namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Class to plug-in the digitize console functionality into the MapAPI framework.
    /// </summary>
    public class CommandDigitizePlugIn : ApplicationPlugIn
    {

        /// <summary>
        /// Method to respond to pre application load event.
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Event arguments</param>
        public override void OnPreLoad(object sender, System.EventArgs e)
        {
            IService service = this.Application.Services.GetService(typeof(Autodesk.Map.IM.Map.MapServices.DigitizeService.IDigitizeService));

            // Register only when no digitize service exists, so an existing one is never replaced
            // by the console implementation.
            if (object.ReferenceEquals(null, service))
            {
                this.Application.Services.RegisterService(new CommandDigitize());
            }

            base.OnPreLoad(sender, e);
        }

        /// <summary>
        /// Method to respond to application unload event.
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Event arguments</param>
        public override void OnUnload(object sender, EventArgs e)
        {
            IService service = this.Application.Services.GetService(typeof(Autodesk.Map.IM.Map.MapServices.DigitizeService.IDigitizeService));

            // Type check rather than identity: any CommandDigitize found is removed, while a
            // digitize service of another type registered elsewhere stays in place. A null service
            // also fails the check.
            if (service is CommandDigitize)
            {
                this.Application.Services.DeregisterService(service);
            }

            base.OnUnload(sender, e);
        }

    }

}
