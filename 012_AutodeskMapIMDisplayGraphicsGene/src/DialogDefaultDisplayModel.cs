/*
 * Asks the user whether and how to generate graphics with the default display model, and returns
 * the choice as a Result. Show picks one of two task dialogs. It shows a plain OK/Cancel dialog,
 * or, when any document in the workspace has jobs enabled, a command-link dialog that also asks
 * whether to track deleted features. Both dialogs are shown over the AutoCAD main window.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Windows;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    public static class DialogDefaultDisplayModel
    {
        /// <summary>
        /// Cancel starts at 2, the standard dialog code for Cancel, so Generate is 3 and
        /// GenerateWithShowDeleted is 4. ImportFromProvider and OpenFileNewSrid share the value 4,
        /// so comparisons cannot tell them apart from GenerateWithShowDeleted, and a switch may
        /// list only one of the three as a case label.
        /// </summary>
        public enum Result
        {
            Cancel = 2,
            Generate,
            GenerateWithShowDeleted,

            /// <summary>The show-deleted choice as parts 025 and 027 name it.</summary>
            ImportFromProvider = GenerateWithShowDeleted,
            OpenFileNewSrid = GenerateWithShowDeleted
        };

        public static Result Show(Workspace workspace)
        {
            bool hasJob = false;
            // The loop stops at the first job-enabled document, since one is enough to choose the
            // job dialog.
            foreach (Document document in workspace.Documents)
            {
                if (document.TBConnection.IsJobEnabled)
                {
                    hasJob = true;
                    break;
                }
            }

            if (hasJob)
            {
                return ShowDefaultWithJobs();
            }
            return ShowDefault();
        }

        private static Result ShowDefault()
        {
            var dialog = new TaskDialog()
                             {
                                 AllowDialogCancellation = true,
                                 WindowTitle =
                                     Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.
                                     DialogGGDefaultDisplayModel,
                                 MainInstruction =
                                     Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.
                                     DialogGGTheDocumentDataWithDefaultStylization,
                                 CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel,
                                 MainIcon = TaskDialogIcon.Information
                             };
            int result = dialog.Show(Application.MainWindow.Handle);
            // Only 2 counts as cancel; every other value, such as the OK button's, leads to
            // Generate.
            if (result == 2)
            {
                // the user canceled the dialog box     
                return Result.Cancel;
            }
            return Result.Generate;
        }

        private static Result ShowDefaultWithJobs()
        {
            TaskDialog dialog = new TaskDialog();
            dialog.AllowDialogCancellation = true;
            dialog.WindowTitle =
                Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.DialogGGDefaultDisplayModel;
            dialog.MainInstruction =
                Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.
                DialogGGTheDocumentDataWithDefaultStyleWithJobs;
            dialog.CommonButtons = TaskDialogCommonButtons.Cancel;
            dialog.MainIcon = TaskDialogIcon.Information;

            dialog.EnableHyperlinks = true;

            // Set the task dialog to show buttons as command links
            dialog.UseCommandLinks = true;

            dialog.Width = 550;
            dialog.WidthInXP = 0; // autofit
            // Show returns the custom IDs 1001 and 1002 when their command link is clicked, and
            // the switch below maps them to results.
            dialog.Buttons.Add(new TaskDialogButton(1001,
                                                    Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.
                                                        DialogGGEnableFeatureTrackingDeletion));
            dialog.Buttons.Add(new TaskDialogButton(1002,
                                                    Autodesk.Map.IM.Display.GraphicsGeneration.Properties.Resources.
                                                        DialogGGDoNotEnableFeatureTrackingDeletion));

            int res = dialog.Show(Application.MainWindow.Handle);
            switch (res)
            {
                case 1001:
                    return Result.GenerateWithShowDeleted;
                case 1002:
                    return Result.Generate;
                // Anything other than the two command links, including the Cancel button, is
                // treated as cancel.
                default:
                    return Result.Cancel;
            }
        }
    }
}
