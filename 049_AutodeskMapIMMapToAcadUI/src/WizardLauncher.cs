/*
 * Opens the export wizard as one modeless window. When the wizard reaches its export page, its
 * answers become a -MAPTOACAD command line that is sent to the active document. Static fields keep
 * at most one window open across calls and remember its last position and size for the next
 * opening.
 */
using System;
using System.Globalization;
using JetBrains.Annotations;

using Autodesk.Windows;

using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.MapToAcad.UI.Wizard;


namespace Autodesk.Map.IM.MapToAcad.UI
{
    [UsedImplicitly]
    internal class WizardLauncher
    {
        /// <summary>
        /// Holds the open wizard or null. It is set through CompareExchange and cleared by the
        /// window's Closed handler or by a failed setup.
        /// </summary>
        private static WizardWindow wizardWindow;
        /// <summary>
        /// Stays null until a window has closed once; after that, the next window opens where the
        /// last one was.
        /// </summary>
        private static double? wizardWindowTop;
        private static double? wizardWindowLeft;
        private static double wizardWindowWidth = 1000.0;
        private static double wizardWindowHeight = 750.0;

        /// <summary>
        /// An editable DWG 2013 export with XData, no template and no selection gives _-MapToACAD
        /// _Editable _Dwg2013 "path" _Yes "" _No. The leading underscores mark global command and
        /// keyword names, so the string works with any UI language.
        /// </summary>
        private static string CreateCommandString(TBExporterDataObject dataObject)
        {
            string commandString = string.Format("_-MapToACAD _{0}", dataObject.ExportMethodEditable ? Commands.exportOptionEditableGlobalName : Commands.exportOptionVisualGlobalName);
            if (dataObject.ExportMethodEditable)
            {
                commandString += string.Format(
                    " _{0} \"{1}\" _{2} \"{3}\" _{4}",
                    Commands.saveFormatFileBrowseFilterMap[dataObject.SaveFormat],
                    dataObject.SaveFilePath.FullName,
                    dataObject.CreateXData ? Commands.xdataOptionYesGlobalName : Commands.xdataOptionNoGlobalName,
                    dataObject.DwtFilePath != null ? dataObject.DwtFilePath.FullName : string.Empty,
                    dataObject.ExportWithSelection ? Commands.exportSelectionOptionYesGlobalName : Commands.exportSelectionOptionNoGlobalName);
                if (dataObject.ExportWithSelection)
                {
                    // These numbers are formatted with the invariant culture, so the double prompts
                    // read them the same whatever the current culture is.
                    commandString += string.Format(CultureInfo.InvariantCulture, " {0} {1} {2} {3} {4}",
                        dataObject.MapScale,
                        dataObject.ExportedEnvelope.Northing,
                        dataObject.ExportedEnvelope.Easting,
                        dataObject.ExportedEnvelope.Width,
                        dataObject.ExportedEnvelope.Height);
                }
            }
            else
            {
                commandString += string.Format(" \"{0}\"", dataObject.SaveFilePath.FullName);
            }
            // The final newline ends the last answer so the command runs to its end without
            // waiting for input.
            return commandString + "\n";
        }
        /// <summary>
        /// Opens a modeless wizard window for the DWG export.
        /// </summary>
        public void StartDwgExport()
        {
            TBExporterDataObject dataObject;
            try
            {
                dataObject = new TBExporterDataObject();
            }
            catch (System.Exception ex)
            {
                // A data object that cannot be built is shown in a task dialog loaded from a XAML
                // resource, with the exception message as its main text, and no wizard opens.
                var taskDialog = TaskDialog.CreateFromFile(new Uri("/Autodesk.Map.IM.Forms.WpfControls;component/TaskDialogs/TaskDialogs.xaml", UriKind.RelativeOrAbsolute), "MapToAcadUI.DwgExportStartupErrorTaskDialog", null);
                taskDialog.MainInstruction = ex.Message;
                taskDialog.Show();
                return;
            }

            WizardWindow window = null;
            try
            {
                var navigationPanel = new TBExporterNavigationPanel();
                var wizardController = new TBExporterWizardController(dataObject);
                window = wizardController.CreateWizardWindow(Properties.Resources.ExportAutoCADFileTitle, navigationPanel);
                window.Width = wizardWindowWidth;
                window.Height = wizardWindowHeight;
                window.MinWidth = 850.0;
                window.MinHeight = 750.0;

                if (wizardWindowTop.HasValue && wizardWindowLeft.HasValue)
                {
                    window.Top = wizardWindowTop.Value;
                    window.Left = wizardWindowLeft.Value;
                }

                // Registers the new window only if none is open. If another is open, that one is
                // restored and focused and the new one is dropped unshown, so a repeated MAPTOACAD
                // brings the existing wizard forward.
                var replacedWizardWindow = System.Threading.Interlocked.CompareExchange(ref wizardWindow, window, null);
                if (!ReferenceEquals(null, replacedWizardWindow))
                {
                    wizardWindow.WindowState = System.Windows.WindowState.Normal;
                    wizardWindow.Focus();
                    return;
                }

                // Lets the modeless WPF window receive keyboard input while AutoCAD runs the
                // message loop.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(window);

                // Closing first runs the Closed handler, which frees the slot; the command string
                // is then queued to the active document.
                wizardController.ExportDwgPageReached += (param0, param1) =>
                {
                    window.Close();

                    Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    doc.SendStringToExecute(CreateCommandString(dataObject), false, true, true);
                };
                // Saves the position and size for the next StartDwgExport and clears the slot so a
                // new wizard can open.
                window.Closed += (param0, param1) =>
                {
                    wizardWindowTop = window.Top;
                    wizardWindowLeft = window.Left;
                    wizardWindowWidth = window.Width;
                    wizardWindowHeight = window.Height;
                    wizardWindow = null;
                };
                window.KeyDown += (sender, e) => wizardController.OnKeyDown(sender, e);
            }
            catch (System.Exception)
            {
                // Clears the slot only when it holds this window, so a wizard already open from an
                // earlier call is kept.
                if (ReferenceEquals(window, wizardWindow))
                {
                    wizardWindow = null;
                }
                window = null;
            }

            // After a failed setup, no window is registered or shown.
            if (window != null)
            {
                wizardWindow = window;
                window.Show();
            }
        }
    }
}
