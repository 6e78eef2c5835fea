/*
 * Ribbon control and AutoCAD commands for display models: creating, editing, opening, saving, web
 * configuration and graphics generation, plus a combo box of last used models. Each command method
 * first checks the active application and its command-registry permission, and most then end
 * silently when no workspace is open. Failures go to message boxes or the module exception
 * handler. All state is shared through the RibbonDisplayModelUIService in m_uiServices: the
 * current, previous and selected display model, the unsaved and modified flags, the last used list
 * and the graphics generator. The combo box lists last used models whose files exist, keeps each
 * resource id in the item's ToolTip and sorts by the Tag string; picking an entry reloads that
 * model, and state events from the service rebuild or reselect the list. OnGenerateGraphicCommand
 * decides whether to fall back to a default model, asks whether to keep layer changes, sets
 * spatial filters from the current AutoCAD views and then draws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map;
using Autodesk.Gis.Map.Project;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.GUI;
using Autodesk.Map.IM.Display.GUI.ForWebShow;
using Autodesk.Map.IM.Display.ResourceManager;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Display.Web;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Map.IM.RibbonItems.Properties;
using Autodesk.Map.IM.RibbonItems.OpenDisplayModel;
using Autodesk.Map.IM.RibbonItems.SaveDisplayModel;
using Autodesk.Windows;
using JetBrains.Annotations;
using log4net;
using MenuItem = System.Windows.Controls.MenuItem;
using TaskDialogIcon = Autodesk.Windows.TaskDialogIcon;

namespace Autodesk.Map.IM.RibbonItems
{
	// The framework's namespace Autodesk.Map.IM.Exception would hide System.Exception here.
	using Exception = System.Exception;

	/// <summary>
	/// Interaction logic for RibbonDisplayModelCtrl.xaml.
	/// </summary>
	public partial class RibbonDisplayModelCtrl
	{
		#region Creation

		/// <summary>
		/// Initializes a new instance of the <see langword="RibbonDisplayModelCtrl"/> class. 
		/// </summary>
		public RibbonDisplayModelCtrl()
		{
			InitializeComponent();

			// All display model state this control reads and writes lives in this service object,
			// not in the control itself.
			m_uiServices = RibbonDisplayModelUIService.Instance();
			// The combo box sorts its items by Tag as ascending strings, and numbered entries get
			// two-digit tags from "00" upward. While those tags stay below "97", these three tags
			// keep the separator and the two menu items after every entry.
			MenuSeparator.Tag = "97";
			OpenLocationMenuItem.Tag = "98";
			OpenDefaultMenuItem.Tag = "99";
		}
		#endregion

		#region Commands and Events

		#region Commands

		/// <summary>
		/// Implementation of command "Create".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMCREATE",
			"TBDMCREATE_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnCreateNewDisplayModelCommand()
		{
			Forms.Application application = Forms.Application.Active;
			// Application.Active is null when no application is active, and the permission check
			// writes its own message before returning false. The check runs outside the try block,
			// so an InvalidOperationException it throws for a missing command adapter leaves the
			// command method.
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMCREATE"))
			{
				return;
			}

			try
			{
				// Create a new (initially empty) display model depending on the current document
				if (m_uiServices.CurrentWorkspace == null)
				{
					// Without a workspace the command ends without a message, unlike
					// OnGenerateGraphicCommand, which tells the user.
					return;
				}

				// The new model is built from the workspace settings service; without that service
				// the exception below goes to the module exception handler.
				ISettings workspaceSettings = application.Services.GetService<ISettings>();
				if (workspaceSettings == null)
				{
					throw new InvalidOperationException("ISettings service must be registered.");
				}

				// The new model starts empty and is not made current here; it is only handed to
				// the modeless management dialog in Create mode.
				IDisplayModel newDisplayModel = DisplayModelFactory.Create(workspaceSettings);

				// Open the Enhanced Layer Management Dialog
				ShowDisplayModelManagementDialog(application, newDisplayModel, EnhancedDisplayModelDialogMode.Create);
			}
			catch (Exception exception)
			{
				// The command methods use HandleExceptionAsync; only the combo box selection
				// handler calls the synchronous HandleException.
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Edit".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMEDIT",
			"TBDMEDIT_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnEditDisplayModelCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMEDIT"))
			{
				return;
			}

			try
			{
				if (m_uiServices.CurrentWorkspace == null)
				{
					return;
				}

				// The current model object itself is handed to the dialog, whereas Save As hands
				// over a clone.
				IDisplayModel inputdDisplayModel = m_uiServices.CurrentDisplayModel;
				if (inputdDisplayModel == null)
				{
					// Without a current model there is nothing to edit, so the user is told and no
					// dialog opens.
					m_uiServices.ShowInfoMessageBox(Properties.Resources.NoDisplayModelLoaded);
					return;
				}

				// Open the Enhanced Layer Management Dialog
				ShowDisplayModelManagementDialog(application, inputdDisplayModel, EnhancedDisplayModelDialogMode.Edit);
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Save".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMSAVE",
			"TBDMSAVE_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnSaveCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMSAVE"))
			{
				return;
			}

			try
			{
				if (m_uiServices.CurrentWorkspace == null)
				{
					return;
				}

				// GetSaveDisplayModelCommand picks the dialog-based or command-line saver; null
				// means command-line mode with no active drawing.
				var saveDisplayModelCommand = GetSaveDisplayModelCommand(m_uiServices.CurrentDisplayModel);
				if (saveDisplayModelCommand == null)
				{
					return;
				}

				// Both checks run before the import, so a save that cannot proceed never
				// re-imports the maps.
				if (!saveDisplayModelCommand.CheckOldDmExist())
				{
					return;
				}

				if (!saveDisplayModelCommand.CanWriteDisplayModel())
				{
					return;
				}

				// What gets written is the model rebuilt by importing and synchronizing from the
				// current maps, not the current model object.
				var displayModel = m_uiServices.ImportAndSynchronizeDisplayModel(m_uiServices.CurrentDisplayModel);
				if (displayModel == null)
				{
					// The cancel button has been pressed (the command has been stopped)
					logger.Warn("ImportAndSynchronizeDisplayModel failed! Old display model name '" + m_uiServices.CurrentDisplayModel.ResourceId + "'");
					return;
				}

				saveDisplayModelCommand.SaveDisplayModel(displayModel);
			}
			catch (Display.DisplayModelManagement.DisplayModelException ex)
			{
				// Display model errors get a formatted message box; any other exception goes to
				// the module exception handler.
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format("Save Display Model failed. {0}", msg));
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Save As".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMSAVEAS",
			"TBDMSAVEAS_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnSaveAsCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMSAVEAS"))
			{
				return;
			}

			try
			{
				if (m_uiServices.CurrentWorkspace == null)
				{
					return;
				}

				// Captured before the import because the import changes what CurrentDisplayModel
				// returns; it is passed to the dialog as the original model.
				IDisplayModel oldDisplayModel = m_uiServices.CurrentDisplayModel;
				//* By selecting "Save As" before "Save" the current Dm is the default one

				IDisplayModel displayModel = m_uiServices.ImportAndSynchronizeDisplayModel(oldDisplayModel);
				if (displayModel == null)
				{
					//* import falied. Message is given by methode ImportAndSynchronizeDisplayModel.
					return;
				}

				//* After calling Import&Sync with a unsaved DM, methode CurrentDisplayModel 
				//* does not anymore return the default one.

				//*For "as" copy displayModel before Maps are unloaded.
				ShowDisplayModelManagementDialog(application, (IDisplayModel)displayModel.Clone(), oldDisplayModel, EnhancedDisplayModelDialogMode.SaveAs); ;
			}
			catch (Display.DisplayModelManagement.DisplayModelException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format("Save Display Model as failed. {0}", msg));
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Configure Display Model For Web".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMMAPPING",
			"TBDMMAPPING_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnMappingCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMMAPPING"))
			{
				return;
			}

			try
			{
				// A null configuration leads to the login warning, a failed site test to the
				// warning that offers TBADMIN, and otherwise the published map definitions are
				// read.
				TBWebConfig tbWebConfig = m_uiServices.MapGuideConfig;

				if (tbWebConfig == null)
				{
					ShowTopobaseLoginWarning();
				}
				else if (!tbWebConfig.TestCurrentSiteInfo())
				{
					ShowNoMapGuideWarning(application);
				}
				else
				{
					// Only MapDefinition resources are listed; with none published there is
					// nothing to configure, so a warning is shown instead of the dialog.
					List<String> mapDefinitions = tbWebConfig.GetResourceList("MapDefinition", true).ToList();
					if (mapDefinitions.Count == 0)
					{
						ShowNoMapDefinitionWarning();
					}
					else
					{
						// The dialog is only constructed here; no reference to it is kept and
						// nothing else is done with it in this method.
						new ConfigDialog(application, mapDefinitions);
					}
				}
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Open".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMOPEN",
			"TBDMOPEN_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnOpenCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMOPEN"))
			{
				return;
			}

			try
			{
				// The repository path is required because the chosen file path is turned into a
				// resource id relative to it.
				if (m_uiServices.CurrentWorkspace == null || m_uiServices.RepositoryPath == null)
				{
					return;
				}

				// Null only in command-line mode when no drawing is active.
				IOpenDisplayModelCommand openDisplayModelCommand = GetOpenDisplayModelCommand();
				if (openDisplayModelCommand == null)
				{
					return;
				}

				// False means the user cancelled or picked no file; nothing is loaded then.
				if (!openDisplayModelCommand.AskForDisplayModelFile())
				{
					return;
				}

				string resourceId = ResourceService.GetResourceIdForDisplayModelFileName(openDisplayModelCommand.FullPathName, m_uiServices.RepositoryPath);
				// UpdateComboBox adds or reuses the entry, records it as last used, moves it to
				// the top and selects it. Setting SelectedValue raises SelectionChanged, and
				// OnComboBoxSelectionChanged reloads the model when the id differs from the
				// current one.
				UpdateComboBox(resourceId, openDisplayModelCommand.FileName);

				// The message reads CurrentDisplayModel after the combo box update, so it names
				// whichever model is current at that point.
				Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(
					string.Format(Properties.Resources.OpenDMCommand_Succeeded, m_uiServices.CurrentDisplayModel.ResourceId));
			}
			catch (RMFileNotReadableException ex)
			{
				// An unreadable display model file is shown to the user as a load failure instead
				// of going to the module exception handler.
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DisplayModelCouldNotBeLoaded, msg));
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "OpenDefault".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBDMOPENDEFAULT",
			"TBDMOPENDEFAULT_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnOpenDefaultCommand()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBDMOPENDEFAULT"))
			{
				return;
			}

			try
			{
				if (m_uiServices.CurrentWorkspace == null)
				{
					return;
				}

				// Clearing the current model makes OnGenerateGraphicCommand take its default
				// branch and offer the default display model dialog.
				m_uiServices.CurrentDisplayModel = null;

				// display default dm and activate progress bar
				OnGenerateGraphicCommand();
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Implementation of command "Generate Graphics".
		/// </summary>
		[CommandMethod(
			"TBCOMMANDS",
			"TBGENERATEGRAPHIC",
			"TBGENERATEGRAPHIC_COMMAND_LOCAL",
			CommandFlags.Modal
			| CommandFlags.Session
			| CommandFlags.NoUndoMarker)]
		public void OnGenerateGraphicCommand()
		{
			Forms.Application application = Forms.Application.Active;
			// Also reached from OnOpenDefaultCommand, so the TBGENERATEGRAPHIC permission is
			// checked there as well.
			if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBGENERATEGRAPHIC"))
			{
				return;
			}

			if (m_uiServices.CurrentWorkspace == null)
			{
				// This is the only command here that tells the user that no workspace is open.
				m_uiServices.ShowMessageBox(Properties.Resources.noWorkspaceOpen, Properties.Resources.titleInformation);
				return;
			}

			try
			{
				// Check if the current display model has to be replaced by a new one
				if (m_uiServices.CurrentDisplayModelResourceId != null &&
					m_uiServices.SelectedDisplayModelResourceId == null &&
					m_uiServices.DisplayModelWasModifiedInDisplayManager == false &&
					m_uiServices.DisplayModelIsUnsaved == false)
				{
					//* Reset CuttentDisplayModel if a new one shoud be selected.
					m_uiServices.CurrentDisplayModel = null;
				}

				//* rebuild default model
				if (m_uiServices.CurrentDisplayModel != null && !m_uiServices.CurrentDisplayModel.ContainsAnyLayers)
				{
					// With the block above: a saved, unmodified model whose combo entry is no
					// longer selected is dropped, and a model without layers is dropped as well.
					// Either way the default model dialog below is offered.
					m_uiServices.CurrentDisplayModel = null;
				}

				// Specify a default display model to be used if no display model is available
				if (m_uiServices.CurrentDisplayModel == null ||
					(m_uiServices.CurrentDisplayModelResourceId == null  //* Old file not in current repository
					 && !m_uiServices.DisplayModelIsUnsaved 
					 && !m_uiServices.CurrentDisplayModel.IsInternal))
				//* either DM and selectedDM == null (only internal) or
				//* Not for Saved DM : (File==null and DMName=="default")
				{
					// Reached when there is no current model, or when the current model has no
					// resource id, is saved and is not internal. Cancel ends the command,
					// ImportFromProvider builds a default model from the workspace, and any other
					// result draws whatever CurrentDisplayModel holds. The layer-settings and
					// viewport steps of the else branch are skipped on this path.
					DialogDefaultDisplayModel.Result result = DialogDefaultDisplayModel.Show(m_uiServices.CurrentWorkspace);
					if (result == DialogDefaultDisplayModel.Result.Cancel)
					{
						return;
					}
					else if (result == DialogDefaultDisplayModel.Result.ImportFromProvider)
					{
						ISettings workspaceSettings = application.Services.GetService<ISettings>();
						if (workspaceSettings == null)
						{
							throw new InvalidOperationException("ISettings service must be registered.");
						}

						m_uiServices.CurrentDisplayModel = DefaultDisplayModelCreator.Create(workspaceSettings, m_uiServices.CurrentWorkspace, true);
					}
				}
				else
				{
					if (m_uiServices.DisplayModelWasModifiedInDisplayManager)
					{
						//* show a warning dialog if the display model was modified through the display model management
						int result = BUTTON_ID_FOR_DISCARD_LAYER_SETTINGS;
						// Discard is the default, so without managed documents or without import
						// capability no question is asked and the stored model is reloaded.
						if (m_uiServices.NumberOfManagedDocuments > 0 && m_uiServices.CanImport)
						{
							// In command-line mode this prompts for KEEP or DISCARD; a cancelled
							// prompt returns 0, which matches no case and ends the command through
							// default.
							result = ShowKeepLayerSettingsWarning();
						}

						switch (result)
						{
							case BUTTON_ID_FOR_KEEP_LAYER_SETTINGS:
								// Keep: the current model is replaced by one imported and
								// synchronized from the maps, so layer changes made in the display
								// manager survive the redraw.
								var oldDisplayModel = m_uiServices.CurrentDisplayModel;
								try
								{
									m_uiServices.DisplayModelIsUnsaved = true; //*hack to avoid a Map_Source reset.
									// After this assignment oldDisplayModel is the only reference
									// to the previous model; the catch below restores it from
									// there.
									m_uiServices.CurrentDisplayModel = null;
									IDisplayModel displayModel = m_uiServices.ImportAndSynchronizeDisplayModel(oldDisplayModel);
									// An empty result counts as a failed import: its documents are
									// detached and the old model is reloaded from its stored
									// resource, if it has a resource id, which also clears the
									// unsaved flag.
									if (displayModel == null || displayModel.Maps.Count == 0)
									{
										m_uiServices.ShowInfoMessageBox(Properties.Resources.NothingCouldBeImported);
										if (displayModel != null)
										{
											m_uiServices.DetachDisplayModelDocuments(displayModel);
										}

										if (oldDisplayModel != null && oldDisplayModel.ResourceId != null)
										{
											ForceReloadDisplayModel(oldDisplayModel.ResourceId);
										}
									}
									else
									{
										// previous document associations exist; we need to re-associate
										// documents between old CurrentDisplayModel and new model
										m_uiServices.CurrentDisplayModel = displayModel;
										m_uiServices.AddDocumentsUserData(displayModel, true);
									}
								}
								catch (ImportFromMapFailedException ex)
								{
									// Passing back an null for the CurrentDM property result is perfectly fine here
									string msg = FormatExceptionText(ex);
									m_uiServices.ShowInfoMessageBox(string.Format(Properties.Resources.ImportOfDisplayModelFailed, msg));
									// This undoes the null assigned before the import; the unsaved
									// flag set above stays true.
									m_uiServices.CurrentDisplayModel = oldDisplayModel;
									return;
								}

								break;
							case BUTTON_ID_FOR_DISCARD_LAYER_SETTINGS:
								if (m_uiServices.CurrentDisplayModel != null && m_uiServices.CurrentDisplayModel.ResourceId != null)
								{
									// Discard: reloading from the stored resource drops the
									// in-memory layer changes; a model without resource id is kept
									// as it is.
									ForceReloadDisplayModel(m_uiServices.CurrentDisplayModel.ResourceId);
								}

								break;
							default:
								// Any other id, such as Cancel in the dialog or 0 from a cancelled
								// command-line prompt, ends the command without drawing.
								return;
						}
					}

					//* Still Dm == Null?
					if (m_uiServices.ActiveGraphicsGenerator == null)
					{
						// Without an active graphics generator there is nothing to draw with, so
						// the command ends before the filter and drawing steps.
						return;
					}

					//* restore spatial filter
					IList<IDocument> documentsToApplyFilter = m_uiServices.CurrentDisplayModel != null
						? m_uiServices.ActiveGraphicsGenerator.DocumentManager.GetAssociatedDocuments(m_uiServices.CurrentDisplayModel)
						: new List<IDocument>();

					// theSameMapDefinition decides where viewports come from: the active drawing's
					// view for every map, or each associated document's own view.
					var activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
					bool theSameMapDefinition = false;
					string displayModelMapName = "";
					if (activeDocument.UserData.ContainsKey("DisplayModelMapName"))
					{
						displayModelMapName = (string)activeDocument.UserData["DisplayModelName"];
					}

					// && binds tighter than ||, so this reads as (current model and its name
					// matches) or (previous model and its name matches); either match sets the
					// flag.
					if (m_uiServices.CurrentDisplayModel != null &&
					    m_uiServices.CurrentDisplayModel.Definition.Name.Equals(displayModelMapName) ||
					    m_uiServices.PreviousDisplayModel != null && m_uiServices.PreviousDisplayModel.Definition.Name.Equals(displayModelMapName))
					{
						theSameMapDefinition = true;
					}

					var mapAppService = HostMapApplicationServices.Application;
					ProjectModel activeProject = mapAppService.ActiveProject;
					// A single map whose coordinate system differs from the project projection
					// forces the per-document path.
					if (m_uiServices.CurrentDisplayModel != null && null != activeProject)
					{
						string coordSystem = activeProject.Projection;
						foreach (IDisplayModelMap map in m_uiServices.CurrentDisplayModel.Maps)
						{
							if (map.Definition.CoordinateSystem != coordSystem)
							{
								theSameMapDefinition = false;
								break;
							}
						}
					}

					if (m_uiServices.CurrentDisplayModel != null)
					{
						if (theSameMapDefinition)
						{
							// One view, the active drawing's current view, is applied as spatial
							// filter to every map of the model; the view record is disposed after
							// the loop.
							using (ViewTableRecord viewToUse = activeDocument.Editor.GetCurrentView())
							{
								foreach (IDisplayModelMap map in m_uiServices.CurrentDisplayModel.Maps)
								{
									View v = SetViewport(map, viewToUse);
									// The box is the view rectangle around the transformed center:
									// with center (100, 50), width 40 and height 20 it spans X 80
									// to 120 and Y 40 to 60.
									Box2DType box = new Box2DType
									{
										MaxX = v.centerPoint.X + v.width / 2,
										MinX = v.centerPoint.X - v.width / 2,
										MaxY = v.centerPoint.Y + v.height / 2,
										MinY = v.centerPoint.Y - v.height / 2,
									};
									map.Definition.LastViewport = box;
								}
							}
						}
						else
						{
							//*For Later use
							Autodesk.AutoCAD.ApplicationServices.Document savedMdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

							// set view port size
							foreach (IDocument doc in documentsToApplyFilter)
							{
								// If partial map found, activate document first
								if (doc.Activate())
								{
									// Only documents that activate get a filter; activating
									// changes the MDI active document, which is why that document
									// is saved beforehand and restored below.
									using (ViewTableRecord viewToUse = ((IMapDocument)doc).AutoCadDocument.Editor.GetCurrentView())
									{
										View v = SetViewport(doc.DisplayModelMap, viewToUse);
										Box2DType box = new Box2DType
										{
											MaxX = v.centerPoint.X + v.width / 2,
											MinX = v.centerPoint.X - v.width / 2,
											MaxY = v.centerPoint.Y + v.height / 2,
											MinY = v.centerPoint.Y - v.height / 2,
										};
										doc.DisplayModelMap.Definition.LastViewport = box;
									}
								}
							}

							//*Restore original document context inside AutoCAD.
							if (savedMdiActiveDocument != Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument)
							{
								// Activating documents above can leave another drawing active, so
								// the drawing that was active before is made active again.
								Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = savedMdiActiveDocument;
							}
						}
					}
				}

				// draw DM, activate progress bar 
				bool temp = m_uiServices.ShowProgressBar;
				// The previous flag value is restored in finally, so a failed draw leaves the
				// progress bar setting as it was; the modified flag is cleared only when drawing
				// succeeds.
				m_uiServices.ShowProgressBar = true;
				try
				{
					m_uiServices.DrawDisplayModel();
					m_uiServices.DisplayModelWasModifiedInDisplayManager = false;
				}
				finally
				{
					m_uiServices.ShowProgressBar = temp;
				}
			}
			catch (IsBlockedException)
			{
				// The user is told that AutoCAD is busy and the running command must be ended
				// first.
				m_uiServices.ShowExceptionMessageBox(Properties.Resources.AutoCADBusyTerminateFirst);
			}
			catch (DrawingInMapFailedException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DrawingOfDisplayModelFailed, msg));
			}
			catch (GraphicsGenerationException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.GraphicsGenerationFailed, msg));
			}
			catch (ResourceDoesNotExistException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DisplayModelCouldNotBeLoaded, msg));
			}
			catch (RMFileNotReadableException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DisplayModelCouldNotBeLoaded, msg));
			}
			catch (DisplayModelException ex)
			{
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format("Graphics Generation failed due to an unknown Display Model error. {0}", msg));
			}
			catch (SEHException ex)
			{
				// Native failures surfacing as SEHException get their own message instead of going
				// to the module exception handler.
				string msg = FormatExceptionText(ex);
				m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.GraphicsGenerationFailedUnknown, msg));
			}
			catch (Exception exception)
			{
				ModuleExceptionHandler.HandleExceptionAsync(exception);
			}
		}

		/// <summary>
		/// Immutable result of SetViewport: the view center after transformation to world
		/// coordinates, with the full, not halved, width and height.
		/// </summary>
		private class View
		{
			public readonly Autodesk.AutoCAD.Geometry.Point2d centerPoint;
			public readonly double width;
			public readonly double height;

			public View(Autodesk.AutoCAD.Geometry.Point2d centerPoint, double viewWidth, double viewHeight)
			{
				this.centerPoint = centerPoint;
				this.width = viewWidth;
				this.height = viewHeight;
			}
		}

		/// <summary>
		/// Builds a closed rectangle around the current view center, applies it as viewport filter
		/// to the map, and strips any TB_ADVANCED_SPATIAL_CONDITION clause from that map's filter.
		/// </summary>
		private View SetViewport(IDisplayModelMap displayModelMap, ViewTableRecord viewToUse)
		{
			Polygon polygon = new Polygon();
			// Half extents: the rectangle spans the center plus and minus half the width and half
			// the height, and its fifth point repeats the first to close it.
			double width = viewToUse.Width / 2;
			double height = viewToUse.Height / 2;
			Autodesk.AutoCAD.Geometry.Point2d center = viewToUse.CenterPoint;
			Autodesk.AutoCAD.Geometry.Point3d pt = new Autodesk.AutoCAD.Geometry.Point3d(center.X, center.Y, 0);
			Autodesk.AutoCAD.Geometry.Vector3d viewDirection = viewToUse.ViewDirection;
			Autodesk.AutoCAD.Geometry.Point3d target = viewToUse.Target;
			double viewTwist = viewToUse.ViewTwist;
			// Applied to a point, the product acts right to left: plane-to-world for the view
			// direction first, then the shift by the target, then the rotation by minus the twist
			// around the target.
			Autodesk.AutoCAD.Geometry.Matrix3d transMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.PlaneToWorld(viewDirection);
			transMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(target - Autodesk.AutoCAD.Geometry.Point3d.Origin) * transMatrix;
			transMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(-viewTwist, viewDirection, target) * transMatrix;
			pt = pt.TransformBy(transMatrix);
			polygon.Add(new LinePoint(pt.X - width, pt.Y - height));
			polygon.Add(new LinePoint(pt.X + width, pt.Y - height));
			polygon.Add(new LinePoint(pt.X + width, pt.Y + height));
			polygon.Add(new LinePoint(pt.X - width, pt.Y + height));
			polygon.Add(new LinePoint(pt.X - width, pt.Y - height));
			IFilterSetter filterSetter = Display.DisplayModelManagement.FilterSetterFactory.Create(displayModelMap);
			// Both options are set before ApplyViewport so that the polygon is applied with them.
			filterSetter.OnlyOnTopobaseLayers = false;
			filterSetter.TransformCoordSysInFilter = true;
			filterSetter.ApplyViewport(polygon);
			// The regular expression removes an AND, any spaces, and a comparison of
			// TB_ADVANCED_SPATIAL_CONDITION with a quoted literal of letters and underscores; the
			// rest of the filter stays.
			filterSetter.ReplaceFilter(@"AND[ ]*TB_ADVANCED_SPATIAL_CONDITION = '[A-Za-z_]*'", "");
			// Returns the transformed center with the view's full width and height, which the
			// callers turn into the LastViewport box.
			return new View(new Autodesk.AutoCAD.Geometry.Point2d(pt.X, pt.Y), viewToUse.Width, viewToUse.Height);
		}

        /// <summary>
        /// Implementation of command "Profile".
        /// </summary>
        [CommandMethod(
            "TBCOMMANDS",
            "TBGENERATEGRAPHICTIMING",
            "TBGENERATEGRAPHICTIMING_COMMAND_LOCAL",
            CommandFlags.Modal
            | CommandFlags.Session
            | CommandFlags.NoUndoMarker)]
        public void OnGenerateGraphicTimingCommand()
        {
            Forms.Application application = Forms.Application.Active;
            if (application == null || !CheckCommandPermissionAndWriteMessage(application, "TBGENERATEGRAPHICTIMING"))
            {
                return;
            }

            // Without a generator there are no settings to toggle, so the command ends without a
            // message.
            if (m_uiServices.ActiveGraphicsGenerator == null)
            {
                return;
            }

            // Each call flips timing output on the active generator's settings: on when it was
            // off, off when it was on.
            ISettings settings = m_uiServices.ActiveGraphicsGenerator.Settings;
            if (settings.Timing)
            {
                settings.WriteTiming(false);
            }
            else
            {
                settings.WriteTiming(true);
            }
        }

		private void OnOpenClicked(object sender, RoutedEventArgs e)
		{
			// avoid hiding of menu item bug of WPF
			cmbDM.IsDropDownOpen = false;

			// While another operation is running, the user chooses whether to stop it; only the
			// stop choice continues, and the cancel characters in the command string below do the
			// stopping.
			if (m_uiServices.IsBusy)
			{
				int result = ShowCommandInProgressWarning();
				if (result != BUTTON_ID_FOR_STOP_RUNNING_COMMAND)
				{
					return;
				}
			}

			// Check command line or ui mode
			if (RibbonDisplayModelUIService.UseCommandLine())
			{
				// With command scripting active the open command is not started from the ribbon; a
				// warning dialog is shown instead.
				ShowDmOpenScriptWarning();
				return;
			}

			const string openCmd = "TBDMOPEN";
			// Two Ctrl+C characters (code 3) cancel any running AutoCAD command, the underscore
			// runs the global command name, and the newline submits it; TBDMOPEN then runs
			// OnOpenCommand with its own permission check.
			string cmd = string.Format("{0}{1}_{2}\n", Convert.ToChar(3), Convert.ToChar(3), openCmd);
			Autodesk.AutoCAD.Internal.Utils.Do_Cmd(cmd, false, true, false, false);
		}

		private void OnOpenDefaultClicked(object sender, RoutedEventArgs args)
		{
			// avoid hiding of menu item bug of WPF
			cmbDM.IsDropDownOpen = false;

			if (m_uiServices.IsBusy)
			{
				int result = ShowCommandInProgressWarning();
				if (result != BUTTON_ID_FOR_STOP_RUNNING_COMMAND)
				{
					return;
				}
			}

			const string command = "TBDMOPENDEFAULT";
			string cmd = string.Format("{0}{1}_{2}\n", Convert.ToChar(3), Convert.ToChar(3), command);
			// Same cancel-and-run sequence as OnOpenClicked, but without the command-scripting
			// check.
			Autodesk.AutoCAD.Internal.Utils.Do_Cmd(cmd, false, true, false, false);
		}

		private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// AddedItems is empty when the selection is cleared; the entry is reset and no
				// model is loaded.
				if (m_uiServices.CurrentWorkspace == null || e.AddedItems.Count < 1)
				{
					// Do not react on resetting the combobox
					SelectComboBoxEntry(null);
					return;
				}

				ComboBoxItem added = e.AddedItems[0] as ComboBoxItem;
				if (added == null)
				{
					// The separator and the two menu items share the combo box with the model
					// entries; picking a menu item first puts the selection back on the current
					// model's entry and then calls the command method directly.
					if (e.AddedItems[0] is MenuItem)
					{
						MenuItem addedMenuItem = (MenuItem)e.AddedItems[0];
						if (addedMenuItem.Name == OpenLocationMenuItem.Name)
						{
							SelectComboBoxEntry(m_uiServices.CurrentDisplayModelResourceId);
							OnOpenCommand();
						}
						else if (addedMenuItem.Name == OpenDefaultMenuItem.Name)
						{
							SelectComboBoxEntry(m_uiServices.CurrentDisplayModelResourceId);
							OnOpenDefaultCommand();
						}
					}

					return;
				}

				// A reference comparison with the system brush identifies the greyed header item;
				// selecting it only restores the current entry.
				if (added.Foreground == SystemColors.InactiveCaptionTextBrush)
				{
					// Ignore the case that the header text itself is selected
					SelectComboBoxEntry(m_uiServices.CurrentDisplayModelResourceId);
					return;
				}

				var displayModel = m_uiServices.CurrentDisplayModel;
				// The ToolTip holds the resource id; a match with either the current model's file
				// name or its resource id means the model is already loaded.
				var selectedResourceId = (string)added.ToolTip;
				if (displayModel != null)
				{
					if (selectedResourceId == displayModel.FileName || selectedResourceId == displayModel.ResourceId)
					{
						e.Handled = true;
						return; // nothing to do
					}
				}
				
				// An item without ToolTip carries no resource id, so nothing is loaded.
				if (selectedResourceId == null)
				{
					return;
				}

				try
				{
					// The model is reloaded from the repository, which clears the modified and
					// unsaved flags; the last used list then records the newly current model.
					ForceReloadDisplayModel(selectedResourceId);

					// Save last used DMs
					m_uiServices.PushLastUsedDisplayModel(m_uiServices.CurrentDisplayModel.ResourceId, m_uiServices.CurrentDisplayModel.Definition.Name);
				}
				catch (ResourceInvalidException ex)
				{
					// Invalid or missing resources are reported and dropped from the last used
					// list; a generic display model error is only reported, and the entry stays.
					RemoveInvalidDisplayModelFromComboBox(selectedResourceId, ex.Message);
				}
				catch (ResourceDoesNotExistException ex)
				{
					RemoveInvalidDisplayModelFromComboBox(selectedResourceId, ex.Message);
				}
				catch (RMFileNotReadableException ex)
				{
					string msg = FormatExceptionText(ex);
					m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DisplayModelCouldNotBeLoaded, msg));
					m_uiServices.RemoveFromUsedDisplayModels(selectedResourceId);
				}
				catch (DisplayModelException ex)
				{
					string msg = FormatExceptionText(ex);
					m_uiServices.ShowExceptionMessageBox(string.Format(Properties.Resources.DisplayModelCouldNotBeLoaded, msg));
				}
			}
			catch (Exception exception)
			{
				// Unlike the command methods, this handler uses the synchronous exception handler.
				ModuleExceptionHandler.HandleException(exception);
			}
		}

		private void OnComboBoxKeyUp(object sender, KeyEventArgs args)
		{
			switch (args.Key)
			{
				case Key.Delete:
					{
						// Only the first highlighted ComboBoxItem is offered for removal, which
						// RemoveItemFromComboBox confirms with the user; other keys are ignored.
						ComboBox cb = sender as ComboBox;
						if (cb == null)
						{
							return;
						}

						foreach (object item in cb.Items)
						{
							ComboBoxItem selectedItem = item as ComboBoxItem;
							if (selectedItem != null && selectedItem.IsHighlighted)
							{
								// only delete if item was highlighted
								RemoveItemFromComboBox(selectedItem);
								return;
							}
						}
					}

					break;
			}
		}

		#endregion

		/// <summary>
		/// Handles the "Unloaded" event of the control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		protected override void OnIndustryModelControlUnload(object sender, RoutedEventArgs e)
		{
			// Paired with the subscription in OnIndustryModelControlLoaded, so an unloaded control
			// no longer reacts to service events and loading again does not subscribe twice.
			m_uiServices.StateChanged -= OnUIStateChanged;
		}

		protected override void OnIndustryModelControlLoaded(object sender, RoutedEventArgs e)
		{
			// On load the list is rebuilt from scratch and, if there is a current model, its entry
			// is selected again.
			m_uiServices.StateChanged += OnUIStateChanged;
			if (m_uiServices.CurrentWorkspace != null)
			{
				CleanUpComboBox(cmbDM);
				PopulateDisplayModelListForCurrentWorkspace();

				if (m_uiServices.CurrentDisplayModelResourceId != null && cmbDM.Items.Count > 0)
				{
					SelectComboBoxEntry(m_uiServices.CurrentDisplayModelResourceId);
				}
			}
		}

		/// <summary>
		/// Is called if any value in the UI state changed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="ea">The <see cref="Autodesk.Map.IM.RibbonItems.UiStateChangeEventArgs"/> instance containing the event data.</param>
		private void OnUIStateChanged(object sender, UiStateChangeEventArgs ea)
		{
			// Changes to the last used list or the repository path rebuild the whole list; the
			// repository path decides where PopulateDisplayModelListForCurrentWorkspace looks for
			// files.
			if (ea.Id == StateChangeEvent.DisplayModelLastUsedListChanged)
			{
				CleanUpComboBox(cmbDM);
				PopulateDisplayModelListForCurrentWorkspace();
			}
			else if (ea.Id == StateChangeEvent.DisplayModelSettingsRepositoryPathChanged)
			{
				//* During ctor RepositoryPath is set.
				CleanUpComboBox(cmbDM);
				PopulateDisplayModelListForCurrentWorkspace();
			}
			else if (ea.Id == StateChangeEvent.GraphicsGeneratorDisplayModelChanged)
			{
				// InnerEventArgs is cast directly, so for this event id it must be
				// GraphicsGeneratorEventArgs or an InvalidCastException follows.
				GraphicsGeneratorEventArgs gge = (GraphicsGeneratorEventArgs)ea.InnerEventArgs;

				//* Don't take Dm name as Default (empty Resource id)
				if (gge.DisplayModel != null)
				{
					// While the model is unsaved the combo box is left alone, so it does not show
					// a saved entry for unsaved contents.
					if (!m_uiServices.DisplayModelIsUnsaved)
					{
						SelectComboBoxEntry(gge.DisplayModel.ResourceId);
					}
				}
				else if (!m_uiServices.DisplayModelIsUnsaved)
				{
					//* When DM == null and not unsaved than start with "Select Display Model"
					ShowDefaultDisplayModelTextInComboBox();
				}
			}
			else if (ea.Id == StateChangeEvent.WorkspaceOpened)
			{
				CleanUpComboBox(cmbDM);
				PopulateDisplayModelListForCurrentWorkspace();
			}
			else if (ea.Id == StateChangeEvent.WorkspaceClosed)
			{
				// Closing the workspace drops the current model before the list is emptied.
				m_uiServices.CurrentDisplayModel = null;
				CleanUpComboBox(cmbDM);
			}
		}

		/// <summary>
		/// Shows a SaveFileDialog again and again until the user picks a writable file or cancels;
		/// returns the chosen path, or null on cancel. Each round resets the initial directory and
		/// file name, so a rejected choice does not carry over.
		/// </summary>
		private string SelectFilePath(string initialDirectory, string initialFileName, string title, string filter)
		{
			string fileName = null;
			bool displayFinished = false;

			Microsoft.Win32.SaveFileDialog openFileDialog = new Microsoft.Win32.SaveFileDialog();
			while (displayFinished == false)
			{
				openFileDialog.InitialDirectory = initialDirectory;
				openFileDialog.FileName = initialFileName;
				openFileDialog.Title = title;
				openFileDialog.Filter = filter;
				openFileDialog.OverwritePrompt = true; //* Confirm
				openFileDialog.AddExtension = true;
				openFileDialog.CheckPathExists = true;
				bool? result = openFileDialog.ShowDialog();

				// A null or false result means the dialog was cancelled; the loop ends with
				// fileName still null.
				if (result != null && result.Value)
				{
					FileInfo fi = new FileInfo(openFileDialog.FileName);
					// A file that is not writable produces a message and another round of the
					// dialog.
					if (fi.IsWriteable())
					{
						fileName = openFileDialog.FileName;
						displayFinished = true;
					}
					else
					{
						m_uiServices.ShowInfoMessageBox(Properties.Resources.ErrorSelectedFileReadOnly);
					}
				}
				else
				{
					displayFinished = true;
				}
			}

			return fileName;
		}

		#endregion

		#region Private methods

		private static void ShowDisplayModelManagementDialog(
			[NotNull] Forms.Application application,
			[NotNull] IDisplayModel displayModel,
			EnhancedDisplayModelDialogMode dialogMode)
		{
			// Overload without an original model, used by Create and Edit.
			ShowDisplayModelManagementDialog(application, displayModel, null, dialogMode);
		}

		internal static void ShowDisplayModelManagementDialog(
			[NotNull] Forms.Application application,
			[NotNull] IDisplayModel displayModel,
			[CanBeNull] IDisplayModel originalDisplayModel,
			EnhancedDisplayModelDialogMode dialogMode)
		{
			EnhancedDisplayModelPropertiesDialog dialog = new EnhancedDisplayModelPropertiesDialog(
				application,
				displayModel,
				originalDisplayModel,
				dialogMode);

			// The window is modeless, so this returns as soon as it is shown and the command ends
			// while the dialog stays open.
			Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModelessWindow(dialog);
		}

		/// <summary>
		/// Fills the combo box with the last used display models whose files exist.
		/// </summary>
		private void PopulateDisplayModelListForCurrentWorkspace()
		{
			Forms.Application application = Forms.Application.Active;
			if (application == null || application.Workspace == null)
			{
				return;
			}

			// count advances for every dictionary entry, including skipped ones, so tags keep the
			// list position: with three entries whose second file is missing, the items get tags
			// "01" and "03".
			int count = 0;
			foreach (KeyValuePair<string, string> entry in m_uiServices.LastUsedDisplayModelsDictionary)
			{
				count++;
				string resourceId = entry.Key;
				string displayModelName = entry.Value;
				ComboBoxItem cbi = new ComboBoxItem
				{
					Tag = count.ToString("00")
				};
				ToolTipService.SetShowOnDisabled(cbi, true);

				// A resource id is accepted either relative to the repository path, by plain
				// string concatenation, or as a path of its own.
				if (File.Exists(m_uiServices.RepositoryPath + resourceId) || File.Exists(resourceId))
				{
					cbi.ToolTip = resourceId;
					if (string.Compare(displayModelName, Properties.Resources.DefaultDisplayModelText, StringComparison.Ordinal) == 0)
					{
						// The appended space makes this entry's text differ from the placeholder
						// that ShowDefaultDisplayModelTextInComboBox writes into cmbDM.Text.
						cbi.Content = displayModelName + " ";
					}
					else
					{
						cbi.Content = displayModelName;
					}

					cmbDM.Items.Add(cbi);
				}
			}

			ComboBoxSetSortDescription();
			// Without a current resource id the placeholder text is shown instead of a selection.
			if (m_uiServices.CurrentDisplayModelResourceId == null)
			{
				ShowDefaultDisplayModelTextInComboBox();
				return;
			}

			SelectComboBoxEntry(m_uiServices.CurrentDisplayModelResourceId);
		}

		/// <summary>
		/// Adds an entry if no item carries this resource id in its ToolTip, records it as last
		/// used, moves it to the top and selects it. An empty name falls back to the resource id; a
		/// null name throws at Length.
		/// </summary>
		private void UpdateComboBox(string displayModelResourceId, string displayModelName)
		{
			if (displayModelName.Length == 0)
			{
				displayModelName = displayModelResourceId;
			}

			if (!IsDisplayModelInComboBox(displayModelResourceId))
			{
				ComboBoxItem cbi = new ComboBoxItem
				{
					Content = displayModelName,
					ToolTip = displayModelResourceId,
					IsEnabled = true,
					Tag = "00"
				};
				// Tag "00" puts the new item first; SortComboBoxEntries below renumbers the
				// others.
				cmbDM.Items.Add(cbi); // Append Item to Combobox
			}

			ComboBoxSetSortDescription();
			m_uiServices.PushLastUsedDisplayModel(displayModelResourceId, displayModelName);
			SortComboBoxEntries(displayModelResourceId, displayModelName);
			SelectComboBoxEntry(displayModelResourceId);
		}

		private bool IsDisplayModelInComboBox(string displayModelResourceId)
		{
			return GetAssociatedComboBoxItem(displayModelResourceId) != null;
		}

		private ComboBoxItem GetAssociatedComboBoxItem(string displayModelResourceId)
		{
			foreach (object item in cmbDM.Items)
			{
				ComboBoxItem ci = item as ComboBoxItem;
				// Items are matched by ToolTip, the resource id; the separator and the menu items
				// drop out at the cast.
				if (ci != null && displayModelResourceId == ci.ToolTip as string)
				{
					return ci;
				}
			}

			return null;
		}

		/// <summary>
		/// The service's selected id is set before the combo box selection;
		/// OnGenerateGraphicCommand reads it to decide whether the current model is dropped.
		/// </summary>
		private void SelectComboBoxEntry(string displayModelResourceId)
		{
			m_uiServices.SelectedDisplayModelResourceId = displayModelResourceId;

			if (string.IsNullOrEmpty(displayModelResourceId) && m_uiServices.DisplayModelIsUnsaved)
			{
				//*this is used in onGrphicCommand
				cmbDM.SelectedIndex = -1;
				return;
			}

			cmbDM.DataContext = cmbDM;
			// With this path SelectedValue is compared against each item's ToolTip; it is only
			// assigned when the id differs from the one already selected.
			cmbDM.SelectedValuePath = "ToolTip"; //* If the selected index changed the combobox auto generates the displaymodel name

			if (cmbDM.HasItems)
			{
				if (!string.IsNullOrEmpty(displayModelResourceId) && displayModelResourceId != cmbDM.SelectedValue as string)
				{
					cmbDM.SelectedValue = displayModelResourceId;
				}
				else if (string.IsNullOrEmpty(displayModelResourceId))
				{
					ShowDefaultDisplayModelTextInComboBox();
				}
			}

			if (cmbDM.SelectedIndex == -1)
			{
				//* No dm associated with this file name or defaul one
				//* displayModelResourceId could be the old (and removed) dm
				//* clear this before creating a default DefaultDm
				m_uiServices.SelectedDisplayModelResourceId = null;
			}
		}

		private void ShowDefaultDisplayModelTextInComboBox()
		{
			// Index -1 clears the selection so the combo box shows the placeholder text and no
			// entry.
			cmbDM.SelectedIndex = -1;
			cmbDM.Text = Properties.Resources.DefaultDisplayModelText;
		}

		/// <summary>
		/// Puts the last used DisplayModelResourceId on top of the DisplayModels list.
		/// </summary>
		/// <param name="displayModelResourceIdToBePutFirst">The com box item that has to be sorted at first position.</param>
		/// <param name="displayModelName">The display model name.</param>
		private void SortComboBoxEntries(string displayModelResourceIdToBePutFirst, string displayModelName)
		{
			// Numbering starts at 1, so only the chosen entry gets "00": with entries A, B, C and
			// B put first, the tags become A "01", B "00", C "02" and the order B, A, C.
			if (string.IsNullOrEmpty(displayModelResourceIdToBePutFirst))
			{
				return;
			}

			int count = 1;
			foreach (object item in cmbDM.Items)
			{
				ComboBoxItem comboBoxItem = item as ComboBoxItem;
				if (comboBoxItem != null)
				{
					if (displayModelResourceIdToBePutFirst == comboBoxItem.ToolTip as string)
					{
						comboBoxItem.Tag = "00";
						comboBoxItem.Content = displayModelName; //*Could be a new name for "ResourceIdToBePutFirst"
					}
					else
					{
						comboBoxItem.Tag = count.ToString("00");
						count++;
					}
				}
			}

			ComboBoxSetSortDescription();
		}

		private void RemoveInvalidDisplayModelFromComboBox(string displayModelPath, string exceptionMessage)
		{
			// Shows the exception message and drops the path from the last used list; the combo
			// box item itself is not removed here.
			m_uiServices.ShowInfoMessageBox(exceptionMessage);
			m_uiServices.RemoveFromUsedDisplayModels(displayModelPath);
		}

		/// <summary>
		/// Removes the item from the combox box.
		/// </summary>
		/// <param name="cbxItem">The CBX item.</param>
		private void RemoveItemFromComboBox(ComboBoxItem cbxItem)
		{
			if (cbxItem == null)
			{
				throw new ArgumentNullException("cbxItem");
			}

			string content = cbxItem.Content as string;
			string toolTip = cbxItem.ToolTip as string;

			// Entries showing the file-not-found tooltip have no resource id in ToolTip, so their
			// Tag is read as an index into LastUsedDisplayModels to find it. An index out of range
			// leaves the tooltip unchanged, and the check below then skips the removal.
			if (toolTip == Properties.Resources.DisplayModelFileNotFoundToolTip)
			{
				string secondChanceTag = cbxItem.Tag as string;
				if (secondChanceTag == null)
				{
					return;
				}

				int index = int.Parse(secondChanceTag);
				if (index < m_uiServices.LastUsedDisplayModels.Count)
				{
					toolTip = m_uiServices.LastUsedDisplayModels[index];
				}
			}

			if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(toolTip) || toolTip == Properties.Resources.DisplayModelFileNotFoundToolTip)
			{
				return;
			}

			string message = string.Format(CultureInfo.CurrentCulture, Properties.Resources.DeleteDisplayModelFromLastUsedList, content, toolTip);
			System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(message, Properties.Resources.DeleteDisplayModelFromLastUsedMessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
			// Only after OK: the id leaves the last used list, the current model is cleared if it
			// is this one, and the item leaves the combo box.
			if (dr == System.Windows.Forms.DialogResult.OK)
			{
				m_uiServices.RemoveFromUsedDisplayModels(toolTip);
				if (m_uiServices.CurrentDisplayModel != null && m_uiServices.CurrentDisplayModel.ResourceId == toolTip)
				{
					//* should write global variables, might confuse users
					m_uiServices.CurrentDisplayModel = null;
				}

				cmbDM.Items.Remove(cbxItem);
			}
		}

		private void CleanUpComboBox(System.Windows.Controls.ComboBox comboBox)
		{
			// Items are copied first because removing from Items while iterating it would throw;
			// only ComboBoxItems are removed, so the separator and menu items stay, and the text
			// is emptied afterwards.
			IList<ComboBoxItem> llComboBoxItems = new List<ComboBoxItem>();
			foreach (object itemOn in comboBox.Items)
			{
				ComboBoxItem item = itemOn as ComboBoxItem;
				if (item != null)
				{
					llComboBoxItems.Add(item);
				}
			}

			foreach (ComboBoxItem item in llComboBoxItems)
			{
				comboBox.Items.Remove(item);
			}

			comboBox.Text = string.Empty;
		}

		private void ComboBoxSetSortDescription()
		{
			// Clearing first keeps a single sort key; Tag strings compare as text, so two-digit
			// tags sort in number order and "97" to "99" come last.
			cmbDM.Items.SortDescriptions.Clear();
			cmbDM.Items.SortDescriptions.Add(new SortDescription("Tag", ListSortDirection.Ascending));
		}

		/// <summary>
		/// format exception information in a standard way that's then shown in AutoCAD command input
		/// </summary>
		/// <param name="ex">Exception</param>
		/// <returns>formatted string</returns>
		private string FormatExceptionText(Exception ex)
		{
			return m_uiServices.FormatExceptionText(ex);
		}

		/// <summary>
		/// Shows the information that no map definition has been published.
		/// </summary>
		private static void ShowNoMapDefinitionWarning()
		{
			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
				MainInstruction = Properties.Resources.TaskDialogInstruction_MustPublishToMapGuide,
				ContentText = Properties.Resources.TaskDialogContent_NoMapDefinition,
				CommonButtons = TaskDialogCommonButtons.Close,
				MainIcon = TaskDialogIcon.Warning,
			};
			// Close is the only button, so the dialog only informs and returns nothing the caller
			// uses.
			dlg.Show();
		}

		/// <summary>
		/// Shows the information that the user is not logged in.
		/// </summary>
		private static void ShowTopobaseLoginWarning()
		{
			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
				MainInstruction = Properties.Resources.Exception_NotLogin,
				CommonButtons = TaskDialogCommonButtons.Close,
				MainIcon = TaskDialogIcon.Warning,
			};
			// Shown when MapGuideConfig is null; Close is the only button.
			dlg.Show();
		}

		/// <summary>
		/// Shows the information that that configuration TB Web is not done.
		/// </summary>
		private static void ShowNoMapGuideWarning(Forms.Application application)
		{
			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
				MainInstruction = Properties.Resources.TaskDialogInstruction_MustConfigTBWeb,
				CommonButtons = TaskDialogCommonButtons.Cancel,
				MainIcon = TaskDialogIcon.Warning,
				UseCommandLinks = true
			};
			// The added command link returns BUTTON_ID_FOR_NO_MAPGUIDE_WARNING; choosing it runs
			// TBADMIN through the command registry, while Cancel does nothing.
			dlg.Buttons.Add(new TaskDialogButton(BUTTON_ID_FOR_NO_MAPGUIDE_WARNING, Properties.Resources.TaskDialogButtonText_OpenTopobaseAdministrator));
			int result = dlg.Show();
			if (result == BUTTON_ID_FOR_NO_MAPGUIDE_WARNING)
			{
				ICommandRegistry commandService = application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
				if (commandService == null)
				{
					throw new InvalidOperationException("No CommandRegistry service found");
				}

				commandService.Execute("TBADMIN");
			}
		}
		/// <summary>
		/// Shows the warning regarding modified layer settings
		/// </summary>
		/// <returns></returns>
		private static int ShowKeepLayerSettingsWarning()
		{
			// In command-line mode the question goes to the command line as KEEP and DISCARD
			// keywords with DISCARD as default; otherwise a task dialog with two command links
			// returns the chosen button id.
			if (RibbonDisplayModelUIService.UseCommandLine())
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine(Properties.Resources.TaskDialogContent_LayerSettingsModified);
				stringBuilder.AppendLine(Properties.Resources.TaskDialogButtonText_LayerSettingsModifiedKeep);
				stringBuilder.AppendLine(Properties.Resources.TaskDialogButtonText_LayerSettingsModifiedDiscard);
				stringBuilder.AppendLine();

				PromptKeywordOptions pkOpts = new PromptKeywordOptions(stringBuilder.ToString());
				pkOpts.Keywords.Add(KEYWORD_KEEP, Properties.Resources.CommandGenerateGraphic_KeywordKeep);
				pkOpts.Keywords.Add(KEYWORD_DISCARD, Properties.Resources.CommandGenerateGraphic_KeywordDiscard);
				pkOpts.Keywords.Default = KEYWORD_DISCARD;
				PromptResult pr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords(pkOpts);
				if (pr.Status != PromptStatus.OK || pr.StringResult.IsNullOrEmpty())
				{
					Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Properties.Resources.GenerateGraphicCanceled);
					return 0;
				}

				// Any answer other than KEEP, compared case-insensitively, counts as discard.
				if (string.Compare(pr.StringResult, KEYWORD_KEEP, StringComparison.OrdinalIgnoreCase) != 0)
				{
					return BUTTON_ID_FOR_DISCARD_LAYER_SETTINGS;
				}

				return BUTTON_ID_FOR_KEEP_LAYER_SETTINGS;
			}

			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.TaskDialogTitle_LayerSettingsModified,
				MainInstruction = Properties.Resources.TaskDialogContent_LayerSettingsModified,
				CommonButtons = TaskDialogCommonButtons.Cancel,
				MainIcon = TaskDialogIcon.Warning,
				UseCommandLinks = true
			};

			dlg.Buttons.Add(new TaskDialogButton(BUTTON_ID_FOR_KEEP_LAYER_SETTINGS, Properties.Resources.TaskDialogButtonText_LayerSettingsModifiedKeep));
			dlg.Buttons.Add(new TaskDialogButton(BUTTON_ID_FOR_DISCARD_LAYER_SETTINGS, Properties.Resources.TaskDialogButtonText_LayerSettingsModifiedDiscard));
			// Cancel returns a common-button id that is neither keep nor discard, so the caller
			// ends the command.
			return dlg.Show(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle);
		}

		/// <summary>
		/// Shows a warning that the user can not run a new command while busy
		/// </summary>
		/// <returns></returns>
		private int ShowCommandInProgressWarning()
		{
			// No common buttons are offered, so the result is one of the two link ids or the id
			// for dismissing; callers continue only on BUTTON_ID_FOR_STOP_RUNNING_COMMAND.
			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.TaskDialogTitle_CommandInProgress,
				MainInstruction = Properties.Resources.TaskDialogInstruction_CommandInProgress,
				ContentText = Properties.Resources.TaskDialogContent_CommandInProgress,
				CommonButtons = TaskDialogCommonButtons.None,
				MainIcon = TaskDialogIcon.Warning,
				UseCommandLinks = true
			};

			dlg.Buttons.Add(new TaskDialogButton(BUTTON_ID_FOR_DONT_STOP_RUNNING_COMMAND, Properties.Resources.TaskDialogButtonText_CommandInProgressDontStop));
			dlg.Buttons.Add(new TaskDialogButton(BUTTON_ID_FOR_STOP_RUNNING_COMMAND, Properties.Resources.TaskDialogButtonText_CommandInProgressStop));
			return dlg.Show(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle);
		}

		private void ForceReloadDisplayModel(string resourceId)
		{
			// Loads the model for the resource id from the repository, makes it current, then
			// offers to convert provider-specific functions. The two flags are cleared before
			// loading, so they stay cleared even if Load throws and the old model stays current.
			if (string.IsNullOrEmpty(resourceId))
			{
				throw new ArgumentException("resourceId cannot be null or empty.");
			}

			m_uiServices.DisplayModelWasModifiedInDisplayManager = false;
			m_uiServices.DisplayModelIsUnsaved = false;

			// Show there is a command running during loading massive display model data
			ProgressIndicator progInd = null;
			try
			{
				progInd = new ProgressIndicator { ShowCancel = false };
				// The indicator offers no cancel button and is ended in finally even when Load
				// throws.
				progInd.Start(Properties.Resources.DisplayModelLoadProgressIndicatorTitle, Properties.Resources.DisplayModelLoadProgressIndicatorMessage, 3);
				m_uiServices.CurrentDisplayModel = m_uiServices.DisplayModelRepository.Load(resourceId);
			}
			finally
			{
				if (progInd != null)
				{
					progInd.End();
				}
			}
			// Runs only after a successful load, on the model just made current.
			HandleProviderSpecificDisplayModel(m_uiServices.CurrentDisplayModel);
		}

		/// <summary>
		/// Clears provider sepcific functions from dislayModel.
		/// </summary>
		/// <param name="displayModel">The display model.</param>
		private void HandleProviderSpecificDisplayModel(IDisplayModel displayModel)
		{
			// no task if displaymodel is not null or topobase provider
            if (m_uiServices.ActiveApplication != null
                && m_uiServices.ActiveApplication.Workspace != null
                && !Constants.TBProviderName.StartsWith(m_uiServices.ActiveApplication.Connection.Identifier.FdoProviderName, StringComparison.Ordinal)
				&& displayModel != null
				&& displayModel.ContainsProviderSpecificFunctions)
			{
				// Offered only when a workspace is open, the model has provider-specific functions
				// and the provider-name constant does not start with the connection's FDO provider
				// name; the task dialog is loaded by key from a XAML resource.
				Autodesk.Windows.TaskDialog dlg = Autodesk.Windows.TaskDialog.CreateFromFile(new Uri("/Autodesk.Map.IM.Forms.WpfControls;component/TaskDialogs/TaskDialogs.xaml", UriKind.RelativeOrAbsolute), "RibbonItems.ConvertDisplayModelTaskDialog", null); 
				int buttonId = dlg.Show();
				// Both accepted ids strip the provider-specific functions from the loaded model in
				// memory; only BUTTON_ID_FOR_YES_CONVERT_DM also opens Save As on a clone, and any
				// other id leaves the model unchanged.
				if (buttonId == BUTTON_ID_FOR_NO_MAPGUIDE_WARNING || buttonId == BUTTON_ID_FOR_YES_CONVERT_DM)
				{
					displayModel.StripProviderSpecificFunctions();

					// save as..
					if (buttonId == BUTTON_ID_FOR_YES_CONVERT_DM)
					{
						try
						{
							ShowDisplayModelManagementDialog(m_uiServices.ActiveApplication, (IDisplayModel)displayModel.Clone(), null, EnhancedDisplayModelDialogMode.SaveAs);
						}
						catch (DisplayModelException ex)
						{
							string msg = FormatExceptionText(ex);
							m_uiServices.ShowExceptionMessageBox(string.Format("Save Display Model as failed. {0}", msg));
						}
						catch (Exception exception)
						{
							ModuleExceptionHandler.HandleExceptionAsync(exception);
						}
					}
				}
			}
		}


		private bool CheckCommandPermissionAndWriteMessage(Autodesk.Map.IM.Forms.Application application, string globalCommandName)
		{
			// Returns true only when the command registry exists and grants globalCommandName. A
			// missing registry writes its message through the UI service; a denied permission or a
			// CommandRegistryException writes through the command adapter. A missing adapter
			// throws, and since callers check before their try blocks, that exception leaves the
			// command method.
			ICommandRegistry registry = application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
			if (registry == null)
			{
				m_uiServices.WriteMessage(Properties.Resources.TopobaseNotLoaded);
				return false;
			}

			ICommandAdapter adapter = application.Services.GetService(typeof(ICommandAdapter)) as ICommandAdapter;
			if (adapter == null)
			{
				throw new InvalidOperationException("No CommandAdapter service found");
			}

			try
			{
				if (!registry.CheckPermission(globalCommandName))
				{
					adapter.WriteMessage(Properties.Resources.CommandNotPermitted);
					return false;
				}
			}
			catch (CommandRegistryException ex)
			{
				// happens if command is not supported; obviously incorrect or version too new
				adapter.WriteMessage(ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the command object for opening a display model.
		/// </summary>
		/// <returns></returns>
		[CanBeNull]
		private IOpenDisplayModelCommand GetOpenDisplayModelCommand()
		{
			// The UI variant works with dialogs; the command-line variant prompts in the active
			// drawing and needs one, so null is returned when there is none.
			if (!RibbonDisplayModelUIService.UseCommandLine())
			{
				return new OpenDisplayModelUi(m_uiServices);
			}
			else if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
			{
				return new OpenDisplayModelCli(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
			}
			else
			{
				logger.Warn("GetOpenDisplayModelCommand: Application.DocumentManager.MdiActiveDocument is null");
				return null;
			}
		}

		private static void ShowDmOpenScriptWarning()
		{
			Autodesk.Windows.TaskDialog dlg = new Autodesk.Windows.TaskDialog
			{
				AllowDialogCancellation = true,
				WindowTitle = Properties.Resources.OpenDisplayModelFile,
				MainInstruction = string.Format(Properties.Resources.CommandScriptingActive, "TBDMOPEN"),
				ContentText = Properties.Resources.DeactivateCommandScripting,
				CommonButtons = TaskDialogCommonButtons.Close,
				MainIcon = TaskDialogIcon.Warning
			};
			// Shown when OnOpenClicked finds command scripting active; it names TBDMOPEN in its
			// instruction and has only a Close button.
			dlg.Show();
		}

		/// <summary>
		/// Returns the command object for saving the display model.
		/// </summary>
		/// <returns></returns>
		[CanBeNull]
		private SaveDisplayModelCommand GetSaveDisplayModelCommand(IDisplayModel oldDisplayModel)
		{
			// Same choice as GetOpenDisplayModelCommand; both variants get the model to be saved,
			// which may be null when no model is current.
			if (!RibbonDisplayModelUIService.UseCommandLine())
			{
				return new SaveDisplayModelUi(oldDisplayModel, m_uiServices);
			}
			else if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
			{
				// The command-line variant prompts in the active drawing's command line.
				return new SaveDisplayModelCli(
					oldDisplayModel,
					Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument,
					m_uiServices);
			}
			else
			{
				logger.Warn("GetSaveDisplayModelCommand: Application.DocumentManager.MdiActiveDocument is null");
				return null;
			}
		}
		#endregion

		#region Constants

		/// <summary>
		/// The button ids which are used for the task dialogs
		/// </summary>
		private const int BUTTON_ID_FOR_NO_MAPGUIDE_WARNING = 1001;

		/// <summary>
		/// The button id for converting the display model and saving it under a new name.
		/// </summary>
		private const int BUTTON_ID_FOR_YES_CONVERT_DM = 1002;

		/// <summary>
		/// Used when displaying a warning of modified dm instance that is about to be removed
		/// </summary>
		private const int BUTTON_ID_FOR_KEEP_LAYER_SETTINGS = 2001;

		/// <summary>
		/// Used when displaying a warning of modified dm instance that is about to be removed
		/// </summary>
		private const int BUTTON_ID_FOR_DISCARD_LAYER_SETTINGS = 2002;

		/// <summary>
		/// Used for the keyword command instead of dialog
		/// </summary>
		private const string KEYWORD_KEEP = "KEEP";

		/// <summary>
		/// Used for the keyword command instead of dialog
		/// </summary>
		private const string KEYWORD_DISCARD = "DISCARD";

		/// <summary>
		/// Used when displaying the warning that a command can not be started because it is busy
		/// </summary>
		private const int BUTTON_ID_FOR_DONT_STOP_RUNNING_COMMAND = 3001;

		/// <summary>
		/// Used when displaying the warning that a command can not be started because it is busy
		/// </summary>
		private const int BUTTON_ID_FOR_STOP_RUNNING_COMMAND = 3002;

		#endregion

		#region Private fields

		/// <summary>
		/// Used for the warnings about a missing active drawing and about an import that returned
		/// nothing during save.
		/// </summary>
		private readonly ILog logger = LogManager.GetLogger(typeof(RibbonDisplayModelCtrl));
		/// <summary>
		/// Assigned once in the constructor; every command and handler here reads and writes
		/// display model state through it.
		/// </summary>
		private readonly RibbonDisplayModelUIService m_uiServices;
		#endregion
	}
}
