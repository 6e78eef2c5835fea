/*
 * Page where the user picks the target drawing file. It builds the browse filter list from the
 * data object's export method and leaves validation to the data object's save path check. It moves
 * focus to the path box on Alt+L and chooses which next page the navigation offers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard.Pages
{
    /// <summary>
    ///   Page for the selection of the save path and version of the autocad dwg file.
    /// </summary>
    public partial class SelectFilePage : TBExporterBasePage
    {
        /// <summary>
        /// A method that will be called when the page is shown
        /// </summary>
        public override void InitUI()
        {
            base.InitUI();
            // Editable export offers every DWG and DXF version from 2013 back to 2000, and any
            // other method offers only DWG 2013.
            if (DataObject.ExportMethodEditable)
            {
                // Filters are label|pattern pairs whose 1-based order (DWG 2013 = 1, DXF 2013 = 2,
                // … DXF 2000 = 10, all files = 11) matches the numbering that DwgFilterIndex maps
                // to SaveFormat in the data object, so reordering these pairs breaks that mapping.
                dwgSingleFileSelection.FileBrowseFilter =
                       Properties.Resources.FileBrowseFilterDwg2013 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                       Properties.Resources.FileBrowseFilterDxf2013 + "|" + Properties.Resources.FileBrowseFilterExtensionDXF + "|" +
                       Properties.Resources.FileBrowseFilterDwg2010 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                       Properties.Resources.FileBrowseFilterDxf2010 + "|" + Properties.Resources.FileBrowseFilterExtensionDXF + "|" +
                       Properties.Resources.FileBrowseFilterDwg2007 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                       Properties.Resources.FileBrowseFilterDxf2007 + "|" + Properties.Resources.FileBrowseFilterExtensionDXF + "|" +
                       Properties.Resources.FileBrowseFilterDwg2004 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                       Properties.Resources.FileBrowseFilterDxf2004 + "|" + Properties.Resources.FileBrowseFilterExtensionDXF + "|" +
                       Properties.Resources.FileBrowseFilterDwg2000 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                       Properties.Resources.FileBrowseFilterDxf2000 + "|" + Properties.Resources.FileBrowseFilterExtensionDXF + "|" +
                       Properties.Resources.FileBrowseFilterAllFiles + "|" + Properties.Resources.FileBrowseFilterExtensionAllFiles;
            }
            else
            {
                // Here DWG 2013 is index 1 and all files is index 2.
                dwgSingleFileSelection.FileBrowseFilter =
                   Properties.Resources.FileBrowseFilterDwg2013 + "|" + Properties.Resources.FileBrowseFilterExtensionDWG + "|" +
                   Properties.Resources.FileBrowseFilterAllFiles + "|" + Properties.Resources.FileBrowseFilterExtensionAllFiles;
            }
        }


        /// <summary>
        /// This method evaluates the input for errors.
        /// </summary>
        /// <param name="validationErrors">A list of validation errors.</param>
        /// <param name="validationWarnings">A list of validation warnings.</param>
        protected override void OnValidateSemanticalErrorsAndWarnings(ref IList<string> validationErrors, ref IList<string> validationWarnings)
        {
            // The data object replaces a list with a single message when a check fails or an
            // existing file will be overwritten; this page adds no checks of its own.
            DataObject.VerifySaveFilePath(ref validationErrors, ref validationWarnings);
        }

        /// <summary>
        /// We overload the KeyDown-Event of AcadApplication to get notified of keyboard shortcuts.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // With Alt held, WPF reports the key as Key.System and puts the real key in SystemKey,
            // so both are checked; Modifiers must equal Alt alone, so Alt+Shift+L is ignored.
            if (e.KeyboardDevice.Modifiers.Equals(ModifierKeys.Alt) && (e.Key.Equals(Key.L) || e.SystemKey.Equals(Key.L)))
            {
                // The event is marked handled only when focus actually moved; otherwise the key
                // keeps routing.
                if (dwgSingleFileSelection.FocusToTextBox())
                {
                    e.Handled = true;
                }
            }

            // The base handler runs even after the shortcut was handled.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Invoked when re-entering page to update navigation links.
        /// </summary>
        protected override void UpdateNavigationLinks()
        {
            // Editable export continues to the conversion options page, while other methods skip
            // it and link straight to the export page.
            if (DataObject.ExportMethodEditable) {
                Controller.EnableLink(typeof(SetConversionOptionsPage).Name);
                Controller.DisableLink(typeof(ExportDwgPage).Name);
            }
            else
            {
                Controller.DisableLink(typeof(SetConversionOptionsPage).Name);
                Controller.EnableLink(typeof(ExportDwgPage).Name);
            }
        }
    }
}
