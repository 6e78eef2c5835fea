/*
 * Reads a selected DWG into a separate AutoCAD database and writes each embedded SQLite database
 * it finds to a temporary file. It keeps the first path and deletes that file when the process
 * exits. Validate then opens that extracted file and compares its data model codes with those of
 * the active document's connection. For each missing code that an available structure update
 * plug-in covers, it builds a line of text and asks the user whether to continue.
 * ReadDrawingIntoMemoryAndExtractSqliteFiles must succeed before Validate, which otherwise returns
 * false because the stored path is empty. Both methods share the progress indicator and check it
 * for cancellation between steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.ImageResources;
using Autodesk.Map.IM.Loader.Properties;
using Autodesk.Map.IM.Sys;
using Autodesk.Map.IM.Tools.DrawingSelector;
using Autodesk.Map.IM.Update;
using Autodesk.Windows;
using JetBrains.Annotations;
using AC = Autodesk.AutoCAD.ApplicationServices.Core;
using ACDB = Autodesk.AutoCAD.DatabaseServices;
using ACRX = Autodesk.AutoCAD.Runtime;
using Application = Autodesk.Map.IM.Forms.Application;
using ErrorStatus = Autodesk.AutoCAD.Runtime.ErrorStatus;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using IMForms = Autodesk.Map.IM.Forms;
using AutoCADFileReader = Autodesk.IDM.AutoCADEmbedded.AutoCADFileReader;
using FileOpenMode = Autodesk.AutoCAD.DatabaseServices.FileOpenMode;
using IEmbeddedFileReader = Autodesk.IDM.Embedded.IEmbeddedFileReader;
using EmbeddedDrawingFiles = Autodesk.IDM.Embedded.Schema.EmbeddedDrawingFiles;
using EmbeddedDrawingFilesDatabase = Autodesk.IDM.Embedded.Schema.EmbeddedDrawingFilesDatabase;
using EmbeddedExtensions = Autodesk.IDM.Embedded.Extensions;
using ProgressIndicator = Autodesk.Gis.Map.UI.ProgressIndicator;

namespace Autodesk.Map.IM.Loader.EditSetOfflineEditing
{
    using Exception = Autodesk.AutoCAD.Runtime.Exception;
    using Dialog = Autodesk.Map.IM.ExceptionDialog.Dialog;

    /// <summary>
    /// Drawing selector for <see cref="EditSetOfflineEditingCommand"/>.
    /// </summary>
    /// <remarks>
    /// This drawing selector does extract the embedded Sqlite file to a temporary folder.
    /// The extracted file is deleted as soon as the process exits.
    /// </remarks>
    /// <threadsafety instance="true"/>
    internal class EditSetOfflineEditingDrawingSelector : BaseDrawingSelector
    {
        /// <summary>
        /// Supplies the active document, the workspace and exception handling to Validate.
        /// </summary>
        private readonly EnterpriseApplication enterpriseApplication;

        /// <summary>
        /// Started by the extraction step if no one else has started it, and checked for
        /// cancellation throughout. Validate ends it while its dialog is open and restarts it after
        /// a Yes answer.
        /// </summary>
        private readonly ProgressIndicator progressIndicator;
        /// <summary>
        /// Null until an extraction succeeds, then the first extracted path. Validate opens it, and
        /// ProcessExit deletes it.
        /// </summary>
        private string extractedSqliteFile;

#region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="EditSetOfflineEditingDrawingSelector"/> class.
        /// </summary>
        /// <param name="enterpriseApplication">Enterprise application.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        public EditSetOfflineEditingDrawingSelector([NotNull] EnterpriseApplication enterpriseApplication, [NotNull] ProgressIndicator progressIndicator)
        {
            // Both dependencies are required up front because later calls use them without null
            // checks.
            if (enterpriseApplication == null)
            {
                throw new ArgumentNullException("enterpriseApplication");
            }

            if (progressIndicator == null)
            {
                throw new ArgumentNullException("progressIndicator");
            }

            this.enterpriseApplication = enterpriseApplication;
            this.progressIndicator = progressIndicator;
        }
#endregion // ctors

#region Extracting

        /// <summary>
        /// Reads an AutoCAD drawing into memory and extracts the Sqlite files to a temporary folder.
        /// </summary>
        /// <param name="selectedDrawingFile">
        /// The AutoCAD drawing file wich is selected in the template dialog of AutoCAD.
        /// </param>
        /// <param name="extractedSqliteFiles">The extracted Sqlite files.</param>
        /// <param name="message">In <paramref name="message"/> a message can return.</param>
        /// <param name="fileAccess">File access. NOTE, Default value is ReadWrite</param>
        /// <returns>
        /// True, if the drawing was AutoCAD drawing and if the Sqlite file was embedded. Otherwise false.
        /// </returns>
        public override bool ReadDrawingIntoMemoryAndExtractSqliteFiles([NotNull]string selectedDrawingFile, out IList<string> extractedSqliteFiles, out string message, FileAccess fileAccess = FileAccess.ReadWrite)
        {
            // A null path also fails here, since IsNullOrEmpty covers both null and empty.
            if (string.IsNullOrEmpty(selectedDrawingFile))
            {
                throw new ArgumentException("selectedDrawingFile");
            }

            // Both out values are set before any return, so every early exit hands back an empty
            // list.
            extractedSqliteFiles = new List<string>();
            message = null;

            // Cancellation is the only false return from this method that leaves message null;
            // every other failure sets a message.
            if (progressIndicator.IsCanceled())
            {
                return false;
            }

            // An indicator a caller has already started is reused rather than restarted.
            if (!progressIndicator.IsInProgress())
            {
                progressIndicator.Start(Resources.ProgressIndicatorSwitchingEditSetModeTitle, Resources.ProgressIndicatorSwitchingEditSetModeMessageReadingDrawing, 0);
            }

            // The database is built empty and without a document. The using block disposes it on
            // every return, so the drawing is held only for this call.
            using (var database = new ACDB::Database(false, true))
            {
                try
                {
                    // By default the file is opened without sharing; read-only access switches to
                    // a mode that lets others read it too.
                    var fileOpenMode = FileOpenMode.OpenForReadAndWriteNoShare;
                    if (fileAccess == FileAccess.Read)
                    {
                        fileOpenMode = FileOpenMode.OpenForReadAndReadShare;
                    }

                    // Code-page conversion is turned off and no password is supplied.
                    database.ReadDwgFile(selectedDrawingFile, fileOpenMode, false, null);
                }
                catch (Exception exception)
                {
                    message = string.Format(Resources.ExceptionCannotReadDrawingTemplateUnknown, selectedDrawingFile);
                    // Two specific error status values change the text to the corrupt-drawing
                    // message; any other AutoCAD error keeps the generic one.
                    if ((int)exception.ErrorStatus == 314 || (int)exception.ErrorStatus == 41)
                    {
                        message = string.Format(Resources.ExceptionCannotReadCorruptDrawingTemplate, selectedDrawingFile);
                    }

                    return false;
                }

                // A second cancellation check runs after the slow drawing read and before
                // extraction starts.
                if (progressIndicator.IsCanceled())
                {
                    return false;
                }

                try
                {
                    using (var fileReader = new AutoCADFileReader(database))
                    {
                        progressIndicator.Message = Resources.ProgressIndicatorSwitchingEditSetModeMessageExtractingSqliteFiles;
                        // A null schema falls through to the not-an-industry-template message.
                        var fileReaderEmbeddedSchema = fileReader.ReadEmbeddedSchema();
                        if (fileReaderEmbeddedSchema != null)
                        {
                            var embeddedDrawingFilesDatabases = fileReaderEmbeddedSchema.Databases;
                            foreach (var embeddedDrawingFilesDatabase in embeddedDrawingFilesDatabases)
                            {
                                var drawingNameWithoutExtension = Path.GetFileNameWithoutExtension(selectedDrawingFile) ?? "Default";
                                // Builds the path from the temporary folder and the drawing name
                                // without its extension, with no extension added. For example,
                                // Parcels.dwg becomes Parcels inside the folder that
                                // GetSqliteFileTemporaryFolder returns.
                                var extractedSqliteFile = Path.Combine(GetSqliteFileTemporaryFolder(), drawingNameWithoutExtension);

                                // Decompresses the embedded database identified by Id and writes
                                // it to that path.
                                EmbeddedExtensions.ReadAndDecompressSqLiteDatabase(fileReader, embeddedDrawingFilesDatabase.Id, extractedSqliteFile);
                                extractedSqliteFiles.Add(extractedSqliteFile);
                            }

                            // Only the first extracted path is kept for Validate and cleanup. If
                            // the schema lists no databases, the method reports that the drawing
                            // is not an industry template.
                            if (extractedSqliteFiles.Count > 0)
                            {
                                this.extractedSqliteFile = extractedSqliteFiles[0];

                                // This subscription is paired with the self-removal in
                                // ProcessExit.
                                AppDomain.CurrentDomain.ProcessExit += ProcessExit;

                                return true;
                            }
                        }

                        message = Resources.ExceptionIsNotIndustryDrawingTemplate;
                        return false;
                    }

                }
                catch (System.Exception ex)
                {
                    // Any failure while reading the schema or extracting lands here, and the
                    // exception text is added to the message.
                    message = string.Format(Resources.ExceptionDuringExtractEmbeddedIndustrySqliteFile, ex.Message);

                    // Files already written in this call are removed before reporting failure. The
                    // stored path is not changed here.
                    DeleteExtractedSqliteFiles(extractedSqliteFiles);

                    return false;
                }
            }
        }
#endregion // Extracting

#region Validating

        /// <summary>
        /// Validates if all modules and extensions of the embedded database are available.
        /// </summary>
        /// <param name="message">In <paramref name="message"/> a message can return.</param>
        /// <returns>True, if all modules and extensions of the embedded database are available. Otherwise false.</returns>
        public override bool Validate(out string message)
        {
            // Every false return below leaves message null except the one from an exception.
            message = null;
            // NOTE no DocumentsManager and ActiveDocument (TBConnection) is always null, if the DWG template is selected in the startup dialog
            if (string.IsNullOrEmpty(extractedSqliteFile) ||
                enterpriseApplication.Documents == null ||
                enterpriseApplication.Documents.Active == null ||
                enterpriseApplication.Workspace == null)
            {
                // Without a prior successful extraction, or without an active document and
                // workspace, validation quietly returns false instead of throwing.
                return false;
            }

            // The active document's connection is the reference whose data model codes the
            // extracted file must match.
            var tbConnection = enterpriseApplication.Documents.Active.Connection;
            if (tbConnection == null)
            {
                return false;
            }

            try
            {
                if (progressIndicator.IsCanceled())
                {
                    return false;
                }

                progressIndicator.Message = Resources.ProgressIndicatorSwitchingEditSetModeMessageValidateSqlite;
                
                // The identifier points the SQLite connection at the extracted file.
                var sqliteConnectionIdentifier = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
                sqliteConnectionIdentifier.FileName = extractedSqliteFile;
                
                // This connection exists only for the comparison and is disposed once validation
                // finishes.
                using (var embeddedSqliteFileTbConnection = new TBConnection(sqliteConnectionIdentifier, false, LocalSysConnectionManager.Instance.LocalSysConnection))
                {
                    // The IsOpen check catches an open that did not succeed without throwing.
                    embeddedSqliteFileTbConnection.Open();
                    if (!embeddedSqliteFileTbConnection.IsOpen)
                    {
                        return false;
                    }
                
                    // Identify missing modules
                    var missingDataModelCodes = tbConnection.DataModelCodes
                        .Where(dmCode => !embeddedSqliteFileTbConnection.DataModelCodes.ContainsKey(dmCode.Code))
                        .Select(dmCodeNumber => dmCodeNumber.Code)
                        .ToList();

                    // The list holds the active connection's codes that the extracted file lacks.
                    // For example, if the active connection has codes A, B and C and the file has
                    // only A, the list is B and C.
                    if (missingDataModelCodes.Count > 0)
                    {
                        var missingModules = new StringBuilder();
                        // Only plug-ins that report their module as available for the SQLite
                        // identifier and whose non-null code is still in the list add a line.
                        using (var updatePlugInHandler = new UpdatePlugInHandler(tbConnection, enterpriseApplication.Workspace))
                        {
                            var allStructureUpdatePlugIns = updatePlugInHandler.AllStructureUpdatePlugIns;
                            foreach (var structureUpdatePlugIn in allStructureUpdatePlugIns)
                            {
                                if (structureUpdatePlugIn.IsModuleAvailable(sqliteConnectionIdentifier) &&
                                    structureUpdatePlugIn.DataModelCode != null &&
                                    missingDataModelCodes.Contains(structureUpdatePlugIn.DataModelCode))
                                {
                                    // The label uses the plug-in's code text if present, otherwise
                                    // the module name from the active connection's versions,
                                    // otherwise a resource text. For example, text X with code Y
                                    // gives "X (Y)".
                                    if (string.IsNullOrEmpty(structureUpdatePlugIn.DataModelCodeText))
                                    {
                                        var remedyVersion = tbConnection.Versions[structureUpdatePlugIn.DataModelCode];
                                        if (remedyVersion != null && !string.IsNullOrEmpty(remedyVersion.ModuleName))
                                        {
                                            missingModules.AppendLine(string.Format("{0} ({1})", remedyVersion.ModuleName, structureUpdatePlugIn.DataModelCode));
                                        }
                                        else
                                        {
                                            missingModules.AppendLine(string.Format(Resources.MissingModuleName, structureUpdatePlugIn.DataModelCode));
                                        }
                                    }
                                    else
                                    {
                                        missingModules.AppendLine(string.Format("{0} ({1})", structureUpdatePlugIn.DataModelCodeText, structureUpdatePlugIn.DataModelCode));
                                    }
                                    // Removing the code ensures each one is listed once, and the
                                    // loop stops early once every code is accounted for.
                                    missingDataModelCodes.Remove(structureUpdatePlugIn.DataModelCode);

                                    if (missingDataModelCodes.Count == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        
                        if (progressIndicator.IsCanceled())
                        {
                            return false;
                        }
                        
                        // Codes that no plug-in matches add no text. If nothing matches, no dialog
                        // appears and validation goes on to return true.
                        if (!string.IsNullOrEmpty(missingModules.ToString()))
                        {
                            // Ask user if drawing should be opened anyway
                            var moduleMissingTaskDialog = new TaskDialog
                            {
                                AllowDialogCancellation = false,
                                WindowTitle = Config.ProductInfo.CurrentProductName,
                                MainInstruction = Resources.ExceptionMissingModulesAndExtensionsMainInstruction,
                                ContentText = string.Format(Resources.ExceptionMissingModulesAndExtensionsContentText, missingModules),
                                ExpandedText = Resources.ExceptionMissingModulesAndExtensionsExpandedText,
                                CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                                MainIcon = TaskDialogIcon.TaskDialogIconWarning
                            };
                        
                            // The indicator is ended before the modal dialog opens. The dialog
                            // cannot be cancelled, so only Yes or No comes back.
                            progressIndicator.End();
                            // Answering No rejects the drawing. Answering Yes restarts the
                            // indicator and lets validation succeed.
                            if (moduleMissingTaskDialog.Show(AC::Application.MainWindow.Handle) == (int)System.Windows.Forms.DialogResult.No)
                            {
                                return false;
                            }

                            progressIndicator.Start(Resources.ProgressIndicatorSwitchingEditSetModeTitle, Resources.ProgressIndicatorSwitchingEditSetModeMessageValidateSqlite, 0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // If HandleException reports the exception as not handled, the generic exception
                // dialog is shown. Either way, the exception text is returned in message.
                if (!ex.HandleException(enterpriseApplication))
                {
                    Dialog.ShowExceptionDialog(ex, true);
                }
                message = ex.Message;
                return false;
            }
            // This is reached both when no codes are missing and when the user accepts the missing
            // modules.
            return true;
        }
#endregion // Validating

#region Cleanup

        /// <summary>
        /// Deletes only the stored first path, not any other files extracted by the same call.
        /// </summary>
        private void ProcessExit(object sender, EventArgs e)
        {
            // Avoid multiple ProcessExit (can happen if user select another drawing template and that is not valid)
            AppDomain.CurrentDomain.ProcessExit -= ProcessExit;

            DeleteExtractedSqliteFiles(new List<string> { extractedSqliteFile });
        }
#endregion // Cleanup
    }
}
