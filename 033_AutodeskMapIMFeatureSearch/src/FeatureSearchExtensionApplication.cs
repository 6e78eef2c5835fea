/*
 * AutoCAD entry point for the feature search. Loading hooks the tool palette to application
 * activation, and that hook is removed when AutoCAD begins to quit.
 */
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Map.IM.FeatureSearch
{
    public class FeatureSearchExtensionApplication : IExtensionApplication
    {
        public void Initialize()
        {
            ToolPalette.Initialize();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.BeginQuit += Application_BeginQuit;
        }

        private void Application_BeginQuit(object sender, System.EventArgs e)
        {
            ToolPalette.TearDown();
        }

        public void Terminate()
        {
        }
    }
}
