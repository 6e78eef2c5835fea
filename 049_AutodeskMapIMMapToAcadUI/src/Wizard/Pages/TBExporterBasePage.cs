/*
 * Base for exporter wizard pages. Each time a page is shown, it refreshes the save path, hooks the
 * Return key to advance, and relabels Next as Finish on whichever page ends the flow.
 */
using System.Windows.Input;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard.Pages
{
    public abstract class TBExporterBasePage : BasePage
    {
        /// <summary>
        /// Captions are read once and shared by every page, so the unrenamed text can be restored
        /// after a page has relabeled the button.
        /// </summary>
        private static string originalNextButtonContent;
        private static string originalFinishButtonContent;

        protected abstract void UpdateNavigationLinks();
        
        public override void InitUI()
        {
            this.UpdateNavigationLinks();
            this.DataObject.RefreshSaveFilePath();
            base.InitUI();
            ((TBExporterWizardController)this.Controller).KeyDown += OnKeyDown;
            this.InitButtons();
        }

        public override void CleanUpUI()
        {
            base.CleanUpUI();
            ((TBExporterWizardController)this.Controller).KeyDown -= OnKeyDown;
        }

        protected virtual void InitButtons()
        {
            this.Controller.HideButton("FinishButton");

            if (string.IsNullOrEmpty(TBExporterBasePage.originalNextButtonContent))
            {
                TBExporterBasePage.originalNextButtonContent = this.Controller.GetButton("NextButton").Content.ToString();
                TBExporterBasePage.originalFinishButtonContent = this.Controller.GetButton("FinishButton").Content.ToString();
            }

            // The last page depends on the mode: SetConversionOptionsPage when the export method
            // is editable, otherwise SelectFilePage. Only there does Next carry the Finish
            // caption, while the real Finish button stays hidden.
            if ((this.DataObject.ExportMethodEditable && this.GetType().Equals(typeof(SetConversionOptionsPage))) ||
                (!this.DataObject.ExportMethodEditable && this.GetType().Equals(typeof(SelectFilePage))))
            {
                this.Controller.RenameButton("NextButton", TBExporterBasePage.originalFinishButtonContent);
            }
            else
            {
                this.Controller.RenameButton("NextButton", TBExporterBasePage.originalNextButtonContent);
            }
        }

        internal TBExporterDataObject DataObject
        {
            get
            {
                return (TBExporterDataObject)this.DataContext;
            }
        }

        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus to Next and then advances, on any page that does not override
            // this handler.
            if (e.Key.Equals(Key.Return))
            {
                this.Controller.GetButton("NextButton").Focus();
                this.Controller.NavigateToNextPage();
            }
        }
    }
}
