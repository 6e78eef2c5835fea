/*
 * Registers a JigDigitize instance as the application's digitize service on preload unless a
 * JigDigitize service is already found, and on unload removes the registered IDigitizeService only
 * when it is a JigDigitize, leaving a digitize service of another type registered.
 */
using System;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.MapConnector.JigDigitizeService;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;
namespace Autodesk.Map.IM.MapConnector
{
    class JigDigitizePlugIn : ApplicationPlugIn
    {
        public override void OnPreLoad(object sender, EventArgs e)
        {
            JigDigitize jigDigitizePlugIn = Application.Services.GetService(typeof(JigDigitize)) as JigDigitize;
            if (jigDigitizePlugIn == null)
            {
                IDigitizeService jigDigitizeService = new JigDigitize(Application);
                Application.Services.RegisterService(jigDigitizeService);
            }
        }

        public override void OnUnload(object sender, EventArgs e)
        {
            var jigDigitizeService = Application.Services.GetService(typeof(IDigitizeService));
            if (jigDigitizeService is JigDigitize)
            {
                Application.Services.DeregisterService(jigDigitizeService);
            }

            base.OnUnload(sender, e);
        }
    }
}
