/*
 * Installs ClassicDigitize as the application's digitize service when the plug-in loads and
 * removes it when the plug-in unloads.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.ClassicDigitizeService;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.MapInterfaceService;
using Autodesk.Map.IM.Services;
using System;
using aDoc = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.MapConnector
{
	public class ClassicDigitizePlugIn : ApplicationPlugIn
	{
		public override void OnPreLoad(object sender, EventArgs e)
		{
			// A new instance is registered only when the lookup by the ClassicDigitize type finds
			// none, so repeated pre-loads do not register twice.
			ClassicDigitize digitizeService = Application.Services.GetService(typeof(ClassicDigitize)) as ClassicDigitize;
			if (digitizeService == null)
			{
                IDigitizeService classicDigitize = new ClassicDigitize(this.Application);
				Application.Services.RegisterService(classicDigitize);
			}
		}

		public override void OnUnload(object sender, EventArgs e)
		{
            IService digitizeService = Application.Services.GetService(typeof(IDigitizeService));
			// Only a registered ClassicDigitize is deregistered; any other IDigitizeService
			// implementation stays in place.
			if (digitizeService is ClassicDigitize)
			{
				Application.Services.DeregisterService(digitizeService);
			}
			base.OnUnload(sender, e);
		}
	}
}
