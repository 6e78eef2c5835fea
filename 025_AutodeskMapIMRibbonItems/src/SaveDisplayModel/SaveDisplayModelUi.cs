using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.RibbonItems.SaveDisplayModel
{
    /// <summary>
    /// Saves the display model and tells the user in message boxes.
    /// </summary>
    internal class SaveDisplayModelUi : SaveDisplayModelCommand
    {
        public SaveDisplayModelUi(IDisplayModel oldDisplayModel, RibbonDisplayModelUIService uiServices)
            : base(oldDisplayModel, uiServices)
        {
        }

        protected override void ShowMessage(string text)
        {
            UiServices.ShowInfoMessageBox(text);
        }
    }
}
