using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.RibbonItems.SaveDisplayModel
{
    /// <summary>
    /// Saves the display model and tells the user on the command line of the drawing (for scripts, FILEDIA 0).
    /// </summary>
    internal class SaveDisplayModelCli : SaveDisplayModelCommand
    {
        private readonly Document document;

        public SaveDisplayModelCli(IDisplayModel oldDisplayModel, Document document, RibbonDisplayModelUIService uiServices)
            : base(oldDisplayModel, uiServices)
        {
            this.document = document;
        }

        protected override void ShowMessage(string text)
        {
            document.Editor.WriteMessage("\n" + text);
        }
    }
}
