using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.RibbonItems.Properties;

namespace Autodesk.Map.IM.RibbonItems.SaveDisplayModel
{
    /// <summary>
    /// Saves the drawings' state over the file of the current display model. Each check tells the user why it fails;
    /// the dialog and the command line forms differ only in how they tell.
    /// </summary>
    internal abstract class SaveDisplayModelCommand
    {
        protected SaveDisplayModelCommand(IDisplayModel oldDisplayModel, RibbonDisplayModelUIService uiServices)
        {
            OldDisplayModel = oldDisplayModel;
            UiServices = uiServices;
        }

        /// <summary>The model whose file is overwritten.</summary>
        protected IDisplayModel OldDisplayModel { get; }

        protected RibbonDisplayModelUIService UiServices { get; }

        /// <summary>A model must be loaded and have its file in the repository; one without a file is saved with Save As.</summary>
        public bool CheckOldDmExist()
        {
            if (OldDisplayModel == null)
            {
                ShowMessage(Resources.NoDisplayModelLoaded);
                return false;
            }

            if (string.IsNullOrEmpty(OldDisplayModel.ResourceId) || !UiServices.DisplayModelRepository.Exists(OldDisplayModel.ResourceId))
            {
                ShowMessage(Resources.DisplayModelNotSavedUseSaveAs);
                return false;
            }

            return true;
        }

        /// <summary>The files of the model and its maps must be writable.</summary>
        public bool CanWriteDisplayModel()
        {
            if (!OldDisplayModel.CanWriteDisplayModelFiles(UiServices.DisplayModelRepository))
            {
                ShowMessage(Resources.ErrorSelectedFileReadOnly);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the model over the old model's file and makes it the current one in place of the old: the drawings
        /// are tied to it and it comes first in the last used list.
        /// </summary>
        public void SaveDisplayModel(IDisplayModel displayModel)
        {
            UiServices.DisplayModelRepository.SaveAs(displayModel, OldDisplayModel.ResourceId, true, false);
            if (!ReferenceEquals(displayModel, OldDisplayModel))
            {
                UiServices.DetachDisplayModelDocuments(OldDisplayModel);
            }

            UiServices.AddDocumentsUserData(displayModel, true);
            UiServices.DisplayModelWasModifiedInDisplayManager = false;
            UiServices.DisplayModelIsUnsaved = false;
            UiServices.CurrentDisplayModel = displayModel;
            UiServices.PushLastUsedDisplayModel(displayModel.ResourceId, displayModel.Definition.Name);
            ShowMessage(string.Format(Resources.DisplayModelSaved, displayModel.ResourceId));
        }

        /// <summary>Tells the user the text.</summary>
        protected abstract void ShowMessage(string text);
    }
}
