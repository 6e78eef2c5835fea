/*
 * Provides two AutoCAD commands that export to a DWG or DXF file. MAPTOACAD opens a wizard, and
 * -MAPTOACAD asks the same questions at the command line and passes the answers to
 * MapToAcadArxWrapper. The command-line version fills one TBExporterDataObject through a fixed
 * chain of prompt methods, and each method returns false on cancel so the command stops there.
 * Answers are matched by language-independent keyword names, and WizardLauncher writes the same
 * names into the command string it sends, so the wizard's result replays through these prompts.
 * The order of the prompts here and the order of the values in that string must stay in step.
 */
using System;
using System.Collections.Generic;
using static System.Environment;

using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.MapToAcad.UI.Wizard;
using Autodesk.Map.IM.MapToAcad.UI.Properties;

using Editor = Autodesk.AutoCAD.EditorInput.Editor;
using System.IO;

namespace Autodesk.Map.IM.MapToAcad.UI
{
    /// <summary>
    /// Implements CommandMethod(s) for MapToAutoCAD.
    /// </summary>
    class Commands
    {
        #region Constants
        // escape the global string comparisons
        internal const string exportOptionEditableGlobalName = "Editable";
        /// <summary>
        /// Each name is the global keyword passed to PromptKeywordOptions beside a localized
        /// display name. GetKeywords returns the global name, so the comparisons below and the
        /// string built by WizardLauncher work in any UI language.
        /// </summary>
        internal const string exportOptionVisualGlobalName = "Visual";
        /// <summary>
        /// Both Yes/No groups are read by comparing with the Yes name only, so any other answer
        /// counts as No.
        /// </summary>
        internal const string xdataOptionYesGlobalName = "Yes";
        internal const string xdataOptionNoGlobalName = "No";
        internal const string exportSelectionOptionYesGlobalName = "Yes";
        internal const string exportSelectionOptionNoGlobalName = "No";

        internal const string fileExtensionDWG = ".dwg";
        internal const string fileExtensionDXF = ".dxf";
        internal const string fileExtensionDWT = ".dwt";

        /// <summary>
        /// These are the keyword names for the ten save formats, which GetSaveFormat offers in this
        /// order, newest first.
        /// </summary>
        internal const string fileBrowseFilterDwg2013GlobalName = "Dwg2013";
        internal const string fileBrowseFilterDxf2013GlobalName = "Dxf2013";
        internal const string fileBrowseFilterDwg2010GlobalName = "Dwg2010";
        internal const string fileBrowseFilterDxf2010GlobalName = "Dxf2010";
        internal const string fileBrowseFilterDwg2007GlobalName = "Dwg2007";
        internal const string fileBrowseFilterDxf2007GlobalName = "Dxf2007";
        internal const string fileBrowseFilterDwg2004GlobalName = "Dwg2004";
        internal const string fileBrowseFilterDxf2004GlobalName = "Dxf2004";
        internal const string fileBrowseFilterDwg2000GlobalName = "Dwg2000";
        internal const string fileBrowseFilterDxf2000GlobalName = "Dxf2000";

        /// <summary>
        /// Maps each SaveFormat to its keyword so WizardLauncher can write the wizard's chosen
        /// format into the command string. GetSaveFormat does the reverse with its if-chain, so a
        /// new format needs an entry here, a keyword there and a branch there. A format missing
        /// here makes the indexer in CreateCommandString throw KeyNotFoundException.
        /// </summary>
        internal static Dictionary<SaveFormat, string> saveFormatFileBrowseFilterMap = new Dictionary<SaveFormat, string>
        {
            {SaveFormat.k2013_dwg, fileBrowseFilterDwg2013GlobalName},
            {SaveFormat.k2013_dxf, fileBrowseFilterDxf2013GlobalName},
            {SaveFormat.k2010_dwg, fileBrowseFilterDwg2010GlobalName},
            {SaveFormat.k2010_dxf, fileBrowseFilterDxf2010GlobalName},
            {SaveFormat.k2007_dwg, fileBrowseFilterDwg2007GlobalName},
            {SaveFormat.k2007_dxf, fileBrowseFilterDxf2007GlobalName},
            {SaveFormat.k2004_dwg, fileBrowseFilterDwg2004GlobalName},
            {SaveFormat.k2004_dxf, fileBrowseFilterDxf2004GlobalName},
            {SaveFormat.k2000_dwg, fileBrowseFilterDwg2000GlobalName},
            {SaveFormat.k2000_dxf, fileBrowseFilterDxf2000GlobalName}
        };

        #endregion

        #region AutoCAD API

        /// <summary>
        /// Opens the export wizard. When its export page is reached, WizardLauncher closes the
        /// wizard and sends a -MAPTOACAD command string built from the answers, so the export runs
        /// through the command below.
        /// </summary>
        [CommandMethod("MAPTOACAD", "MAPTOACAD", "MAPTOACAD_COMMAND_LOCAL", CommandFlags.Modal)]
        public static void MapToACADWithUI()
        {
            var wizardLauncher = new WizardLauncher();
            wizardLauncher.StartDwgExport();
        }

        /// <summary>
        /// Asks for the export method, then the save format (editable only), then the DWG path. For
        /// editable exports it goes on to XData, the template path and whether to export a
        /// selection, and then the map scale and extent. A cancelled prompt ends the command
        /// without exporting.
        /// </summary>
        [CommandMethod("MAPTOACAD", "-MAPTOACAD", "-MAPTOACAD_COMMAND_LOCAL", CommandFlags.Modal)]
        public static void MapToAutoCADWithoutUI()
        {
            var exporterDataObject = new TBExporterDataObject();
            if (!GetExportMethodEditable(ref exporterDataObject))
            {
                return;
            }

            // Only the editable method asks for a save format; the visual branch passes just the
            // path to the wrapper.
            if (exporterDataObject.ExportMethodEditable)
            {
                if (!GetSaveFormat(ref exporterDataObject))
                {
                    return;
                }
            }

            if (!GetDWGFilePath(ref exporterDataObject))
            {
                return;
            }

            if (exporterDataObject.ExportMethodEditable)
            {
                if (!GetGenerateXData(ref exporterDataObject))
                {
                    return;
                }

                if (!GetDwtFilePath(ref exporterDataObject))
                {
                    return;
                }

                if (!GetExportWithSelection(ref exporterDataObject))
                {
                    return;
                }
                
                if (exporterDataObject.ExportWithSelection)
                {
                    // If the extent prompts are cancelled, the export still goes ahead when the
                    // data object already holds an envelope, and it stops only when the envelope
                    // is null.
                    if (!GetExportedExtent(ref exporterDataObject))
                    {
                        if (exporterDataObject.ExportedEnvelope == null)
                        {
                            return;
                        }
                    }

                    // The corners are rebuilt from the envelope, with Easting and Northing as the
                    // maximum corner and Width and Height subtracted from them, matching how
                    // GetExportedExtent built it.
                    double minX = exporterDataObject.ExportedEnvelope.Easting - exporterDataObject.ExportedEnvelope.Width;
                    double minY = exporterDataObject.ExportedEnvelope.Northing - exporterDataObject.ExportedEnvelope.Height;
                    double maxX = exporterDataObject.ExportedEnvelope.Easting;
                    double maxY = exporterDataObject.ExportedEnvelope.Northing;
                    // The extent goes to the wrapper as minimum and maximum corners, together with
                    // the map scale read first in GetExportedExtent.
                    MapToAcadArxWrapper.ExportDWGWithSelection(
                        exporterDataObject.CreateXData,
                        false, // always create a transaction for this handled type via TBExporterWizardController
                        exporterDataObject.SaveFilePath.FullName,
                        (int)exporterDataObject.SaveFormat,
                        exporterDataObject.DwtFilePath != null ? exporterDataObject.DwtFilePath.FullName : string.Empty,
                        minX,
                        minY,
                        maxX,
                        maxY,
                        exporterDataObject.MapScale);
                }
                else
                {
                    // Without a selection the whole export runs. A null template path is passed as
                    // an empty string, as in the selection branch.
                    MapToAcadArxWrapper.ExportDWG(
                        exporterDataObject.CreateXData,
                        false, // always create a transaction for this handled type via TBExporterWizardController
                        exporterDataObject.SaveFilePath.FullName,
                        (int)exporterDataObject.SaveFormat,
                        exporterDataObject.DwtFilePath != null ? exporterDataObject.DwtFilePath.FullName : string.Empty);
                }
            }
            else
            {
                // The visual method needs only the target path; it never asks about XData, a
                // template or a selection.
                MapToAcadArxWrapper.ExportDWG(exporterDataObject.SaveFilePath.FullName);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the editor of whichever document is active at each call, so prompts and
        /// messages go to that document's command line.
        /// </summary>
        static Editor Editor
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor; }
        }

        /// <summary>
        /// Repeats the path prompt until VerifySaveFilePath reports no errors. Errors are printed
        /// and the user is asked again, while warnings are printed and the path is accepted. Empty
        /// input becomes a null path, and the verification decides whether that passes. On cancel
        /// the path is cleared and false is returned.
        /// </summary>
        private static bool GetDWGFilePath(ref TBExporterDataObject exporterDataObject)
        {
            while (true)
            {
                var promptResult = Editor.GetString(Resources.DwgLocationOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    exporterDataObject.SaveFilePath = null;
                    return false;
                }

                exporterDataObject.SaveFilePath = string.IsNullOrEmpty(promptResult.StringResult) ? null : new FileInfo(promptResult.StringResult);

                IList<string> errorMessages = new List<string>();
                IList<string> warningMessages = new List<string>();
                // New lists are made on each round so messages from a rejected path do not carry
                // over.
                exporterDataObject.VerifySaveFilePath(ref errorMessages, ref warningMessages);
                if (errorMessages.Count > 0)
                {
                    foreach (var message in errorMessages)
                    {
                        Editor.WriteMessage(message + NewLine);
                    }
                }
                else
                {
                    foreach (var message in warningMessages)
                    {
                        Editor.WriteMessage(message + NewLine);
                    }
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// ExportMethodEditable becomes true only when the returned global keyword is Editable;
        /// Visual sets it false.
        /// </summary>
        private static bool GetExportMethodEditable(ref TBExporterDataObject exporterDataObject)
        {
            var opts = new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions(Resources.ExportMethodOptionPrompt);
            opts.Keywords.Add(exportOptionEditableGlobalName, Resources.ExportMethodOptionEditableLocalName);
            opts.Keywords.Add(exportOptionVisualGlobalName, Resources.ExportMethodOptionVisualLocalName);

            var promptResult = Editor.GetKeywords(opts);
            if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return false;
            }

            exporterDataObject.ExportMethodEditable = promptResult.StringResult.Equals(exportOptionEditableGlobalName, StringComparison.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Offers the ten formats as keywords with localized names and sets SaveFormat from the
        /// returned global name. A result that matches no branch leaves SaveFormat as it was, and
        /// the method still returns true.
        /// </summary>
        private static bool GetSaveFormat(ref TBExporterDataObject exporterDataObject)
        {
            var opts = new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions(Resources.SaveFormatOptionPrompt);
            opts.Keywords.Add(fileBrowseFilterDwg2013GlobalName, Resources.FileBrowseFilterDwg2013);
            opts.Keywords.Add(fileBrowseFilterDxf2013GlobalName, Resources.FileBrowseFilterDxf2013);
            opts.Keywords.Add(fileBrowseFilterDwg2010GlobalName, Resources.FileBrowseFilterDwg2010);
            opts.Keywords.Add(fileBrowseFilterDxf2010GlobalName, Resources.FileBrowseFilterDxf2010);
            opts.Keywords.Add(fileBrowseFilterDwg2007GlobalName, Resources.FileBrowseFilterDwg2007);
            opts.Keywords.Add(fileBrowseFilterDxf2007GlobalName, Resources.FileBrowseFilterDxf2007);
            opts.Keywords.Add(fileBrowseFilterDwg2004GlobalName, Resources.FileBrowseFilterDwg2004);
            opts.Keywords.Add(fileBrowseFilterDxf2004GlobalName, Resources.FileBrowseFilterDxf2004);
            opts.Keywords.Add(fileBrowseFilterDwg2000GlobalName, Resources.FileBrowseFilterDwg2000);
            opts.Keywords.Add(fileBrowseFilterDxf2000GlobalName, Resources.FileBrowseFilterDxf2000);

            var promptResult = Editor.GetKeywords(opts);
            if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return false;
            }

            if (promptResult.StringResult.Equals(fileBrowseFilterDwg2013GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2013_dwg;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDxf2013GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2013_dxf;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDwg2010GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2010_dwg;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDxf2010GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2010_dxf;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDwg2007GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2007_dwg;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDxf2007GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2007_dxf;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDwg2004GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2004_dwg;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDxf2004GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2004_dxf;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDwg2000GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2000_dwg;
            }
            else if (promptResult.StringResult.Equals(fileBrowseFilterDxf2000GlobalName, StringComparison.InvariantCulture))
            {
                exporterDataObject.SaveFormat = SaveFormat.k2000_dxf;
            }

            return true;
        }

        /// <summary>
        /// Works like GetDWGFilePath without warnings: it asks until VerifyDwtFilePath reports no
        /// errors. Empty input sets DwtFilePath to null, which the export calls turn into an empty
        /// string. On cancel it returns false and, unlike GetDWGFilePath, leaves DwtFilePath
        /// untouched.
        /// </summary>
        private static bool GetDwtFilePath(ref TBExporterDataObject exporterDataObject)
        {
            while (true)
            {
                var promptResult = Editor.GetString(Resources.DwtLocationOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }

                exporterDataObject.DwtFilePath = string.IsNullOrEmpty(promptResult.StringResult) ? null : new FileInfo(promptResult.StringResult);

                IList<string> errorMessages = new List<string>();
                exporterDataObject.VerifyDwtFilePath(ref errorMessages);
                if (errorMessages.Count > 0)
                {
                    foreach (var message in errorMessages)
                    {
                        Editor.WriteMessage(message + NewLine);
                    }
                }
                else
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// A Yes here makes the command ask for the map scale and extent and export through
        /// ExportDWGWithSelection.
        /// </summary>
        private static bool GetExportWithSelection(ref TBExporterDataObject exporterDataObject)
        {
            var opts = new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions(Resources.ExportWithSelectionOptionPrompt);
            opts.Keywords.Add(exportSelectionOptionYesGlobalName, Resources.ExportWithSelectionOptionYesLocalName);
            opts.Keywords.Add(exportSelectionOptionNoGlobalName, Resources.ExportWithSelectionOptionNoLocalName);

            var promptResult = Editor.GetKeywords(opts);
            if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return false;
            }

            exporterDataObject.ExportWithSelection = promptResult.StringResult.Equals(exportSelectionOptionYesGlobalName, StringComparison.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Reads the map scale, repeating until VerifyMapScale reports no errors, then reads
        /// northing, easting, width and height once each without checks. This order matches the
        /// values CreateCommandString appends, so replayed input lands in the right prompt. Any
        /// cancel returns false. A cancel after the scale leaves MapScale set and the envelope
        /// unchanged.
        /// </summary>
        private static bool GetExportedExtent(ref TBExporterDataObject exporterDataObject)
        {
            // map scale first
            while (true)
            {
                var promptResult = Editor.GetDouble(Resources.MapScaleOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }

                exporterDataObject.MapScale = promptResult.Value;

                IList<string> errorMessages = new List<string>();
                exporterDataObject.VerifyMapScale(ref errorMessages);
                if (errorMessages.Count > 0)
                {
                    foreach (var message in errorMessages)
                    {
                        Editor.WriteMessage(message + NewLine);
                    }
                }
                else
                {
                    break;
                }
            }

            {
                // north easting width height next
                var promptResult = Editor.GetDouble(Resources.MapExtentNorthingOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }
                var n = promptResult.Value;
                promptResult = Editor.GetDouble(Resources.MapExtentEastingOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }
                var e = promptResult.Value;
                promptResult = Editor.GetDouble(Resources.MapExtentWidthOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }
                var w = promptResult.Value;
                promptResult = Editor.GetDouble(Resources.MapExtentHeightOptionPrompt);
                if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    return false;
                }
                var h = promptResult.Value;
                // Corners are (e - w, n - h) and (e, n). For example, northing 800, easting 500,
                // width 200 and height 100 give (300, 700) to (500, 800).
                exporterDataObject.ExportedEnvelope = new TBExporterDataObject.Envelope(e - w, n - h, e, n);

            }
            return true;
        }

        /// <summary>
        /// CreateXData is true only for Yes, and it is passed as the first argument of both
        /// editable export calls.
        /// </summary>
        private static bool GetGenerateXData(ref TBExporterDataObject exporterDataObject)
        {
            var opts = new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions(Resources.XDataOptionPrompt);
            opts.Keywords.Add(xdataOptionYesGlobalName, Resources.XDataOptionYesLocalName);
            opts.Keywords.Add(xdataOptionNoGlobalName, Resources.XDataOptionNoLocalName);

            var promptResult = Editor.GetKeywords(opts);
            if (promptResult.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                return false;
            }

            exporterDataObject.CreateXData = promptResult.StringResult.Equals(xdataOptionYesGlobalName, StringComparison.InvariantCulture);
            return true;
        }
        #endregion
    }
}
