/*
 * Registers an ICEDigitize instance as the application's digitize service at preload, but only
 * when no IDigitizeService is registered yet. At unload it deregisters and disposes the registered
 * service only when that service is an ICEDigitize, so a digitize service registered by other code
 * is left in place.
 */
using System;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.MapConnector.ICEDigitizeService;


namespace Autodesk.Map.IM.MapConnector;

public class ICEDigitizePlugIn : ApplicationPlugIn
{
    public override void OnPreLoad(object sender, EventArgs e)
    {
        IService service = Application.Services.GetService(typeof(IDigitizeService));
        if (System.Object.ReferenceEquals(null, service))
        {
            IDigitizeService d = new ICEDigitize(this.Application);
            Application.Services.RegisterService(d);
        }
        base.OnPreLoad(sender, e);
    }

    public override void OnUnload(object sender, EventArgs e)
    {
        IService myService = Application.Services.GetService(typeof(IDigitizeService));

        //We must know if we were the one who registered the service we got back
        if (myService is ICEDigitize)
        {
            // Deregistering first takes the service out of the registry before Dispose detaches
            // its editing event handlers.
            Application.Services.DeregisterService(myService);

            //Dispose the service
            ((IDisposable)myService).Dispose();
        }
        base.OnUnload(sender, e);
    }


}
