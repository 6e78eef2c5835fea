/*
 * Lets the user edit a display model in a window: its name, its maps and layers shown in an
 * alphabetical tree and a draw-order tree, the layer properties list, and the repository of saved
 * models. SetCommands binds routed commands to handlers. Each CanExecute handler decides whether a
 * button or menu item is available, based on treeViewData state, the active tab and keyboard
 * focus. Edits stay in the shared DisplayModelTreeViewData until SynchronizeDisplayModel builds
 * synchronizedDisplayModel from it. Save, Apply and the save-first prompt reuse that cached model,
 * and UpdateUI clears it together with the modified flags whenever another model is shown. Saving
 * goes through the graphics generator's repository while the active AutoCAD document is locked.
 * Apply hands the model to the generator and sends TBGENERATEGRAPHIC.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Display.Settings.Properties;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Autodesk.Map.IM.Forms.WpfControls.EditableCells;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.Generic;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Util.Help;
using GUIResources = Autodesk.Map.IM.Display.GUI.Properties.Resources;
using DisplayModelResources = Autodesk.Map.IM.Display.Settings.Properties.Resources;
using Microsoft.Win32;
using Autodesk.Gis.Map.UI;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Linq;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.Tools;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Map.IM.Data.Sys;
using Autodesk.Map.IM.CommandRegistry.API;
using JetBrains.Annotations;
using Exception = System.Exception;
using Application = Autodesk.Map.IM.Forms.Application;
using ToolBar = System.Windows.Controls.ToolBar;
using Autodesk.Map.IM.Display.ResourceManager;


namespace Autodesk.Map.IM.Display.GUI
{
    // Inside the namespace, so that these names win over the framework's types and namespaces of the same names.
    using Exception = System.Exception;
    using MenuItem = System.Windows.Controls.MenuItem;
    using Path = System.IO.Path;
    using Document = Autodesk.Map.IM.Data.Sys.Document;

    /// <summary>
    /// Interaction logic for EnhancedDisplayModelPropertiesDialog.xaml
    /// </summary>
    public partial class EnhancedDisplayModelPropertiesDialog : Window
    {
        /// <summary>
        /// The three save commands share SaveCommandExecuted and SaveDisplayModelCanExecute. The
        /// handler tells them apart by comparing e.Command against these instances, so each save
        /// button or menu item must stay bound to its own command.
        /// </summary>
        private static RoutedCommand SaveDisplayModelButtonCommand = new RoutedCommand();
        private static RoutedCommand SaveDisplayModelMenuCommand = new RoutedCommand();
        private static RoutedCommand SaveDisplayModelAsMenuCommand = new RoutedCommand();

        /// <summary>
        /// Commands are static and shared by every dialog instance. The handlers that act on this
        /// window's state are attached per window through CommandBindings in SetCommands.
        /// </summary>
        private static RoutedCommand ApplyDisplayModelCommand = new RoutedCommand();
        private static RoutedCommand NewDisplayModelCommand = new RoutedCommand();
        private static RoutedCommand OpenDisplayModelCommand = new RoutedCommand();
        private static RoutedCommand OpenDefaultCommand = new RoutedCommand();
        private static RoutedCommand OpenRecentCommand = new RoutedCommand();
        private static RoutedCommand ChangeDefaultRepositoryCommand = new RoutedCommand();
        private static RoutedCommand CancelCommand = new RoutedCommand();
        private static RoutedCommand RenameCommand = new RoutedCommand();
        private static RoutedCommand AddItemCommand = new RoutedCommand();

        /// <summary>
        /// The move commands are enabled only while the view tab has keyboard focus and
        /// CanLayersMoveUpOrDown finds at least one layer that can move.
        /// </summary>
        private static RoutedCommand MoveUpLayersCommand = new RoutedCommand();
        private static RoutedCommand MoveDownLayersCommand = new RoutedCommand();

        /// <summary>
        /// Both commands are used by the repository tree's context menu. The add command reuses the
        /// AddItem handlers, so it follows the same rules as the Add button.
        /// </summary>
        private static RoutedCommand RepositoryLoadDisplayModelCommand = new RoutedCommand();
        private static RoutedCommand RepositoryAddToDisplayModelCommand = new RoutedCommand();

        /// <summary>
        /// Flips the persisted AlwaysReferenceLayers setting. AddLayerToMap and
        /// AddMapToDisplayModel read that setting each time they insert repository items.
        /// </summary>
        private static RoutedCommand AlwaysReferenceLayersChangedCommand = new RoutedCommand();

        /// <summary>
        /// Bound to F1 in SetCommands, as well as to the Help button.
        /// </summary>
        private static RoutedCommand HelpCommand = new RoutedCommand();

        private static readonly log4net.ILog logger =
            log4net.LogManager.GetLogger(typeof(EnhancedDisplayModelPropertiesDialog));

        /// <summary>
        /// Every service lookup goes through this field: ISettings, IGraphicsGenerator,
        /// ICommandAdapter and IDocumentManager. It is set once in the constructor.
        /// </summary>
        private readonly Application application;
        /// <summary>
        /// Holds the last item selected in either the repository tree or the recently used tree,
        /// whichever changed last. AddItemCanExecute and RepositoryLoadDisplayModelCanExecute
        /// decide availability from its runtime type.
        /// </summary>
        private object selectedRepositoryNode;
        /// <summary>
        /// A cached model built from treeViewData by SynchronizeDisplayModel. Null means it must be
        /// rebuilt. Each failed validation or save sets it back to null, and UpdateUI clears it, so
        /// a later attempt always reflects the current tree contents.
        /// </summary>
        private IDisplayModel synchronizedDisplayModel;
        /// <summary>
        /// The data object shared by the tree views. It holds maps, layers, the current selection
        /// and the modified flags that the CanExecute handlers read.
        /// </summary>
        private DisplayModelTreeViewData treeViewData;
        /// <summary>
        /// Initial directory for the Open dialog. It starts from the saved setting or the
        /// repository directory, and is updated and persisted after each successful Open.
        /// </summary>
        private string lastOpenedRepository;
        /// <summary>
        /// Passed in by the caller and may be null. When the Save button succeeds, the documents of
        /// this model are detached from the graphics generator. The field is then cleared, so the
        /// detach happens at most once.
        /// </summary>
        private IDisplayModel originalDisplayModel;

        /// <summary>
        /// Raised when the name text box changes, with null event arguments.
        /// </summary>
        public event EventHandler<EventArgs> DialogDisplayModelModified;
        /// <summary>
        /// The result of ActiveTab. Any tab other than the alphabetical and draw-order tabs maps to
        /// NotSupported.
        /// </summary>
        private enum TabView
        {
            AlphabeticalView,
            DrawOrderView,
            GroupView,
            NotSupported
        }

        private void SaveDisplayModelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Save is available when there is something to save and the content is complete. There
            // is something to save if any modified flag is set, the model has no resource id yet,
            // or the dialog was opened in Save or SaveAs mode. Complete means at least one map and
            // one layer. Example: an unchanged model with a resource id, opened in Edit mode,
            // leaves Save disabled.
            e.CanExecute = (DisplayModelModified || treeViewData.TreeViewDataModified ||
                treeViewData.LayerSource.LayerPropertyModified || string.IsNullOrEmpty(DisplayModel.ResourceId) ||
                (DialogMode == EnhancedDisplayModelDialogMode.SaveAs) ||
                (DialogMode == EnhancedDisplayModelDialogMode.Save))
                && (treeViewData.Maps.Count > 0) && (treeViewData.Layers.Count > 0);
            // Marking the event handled keeps the query from routing further up to outer bindings.
            e.Handled = true;
        }
        private void ApplyDisplayModelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply needs at least one kind of change and the same map and layer minimum that
            // IsContentValid checks.
            e.CanExecute = (treeViewData.TreeViewDataModified || treeViewData.LayerSource.LayerPropertyModified
               || DisplayModelModified) && IsContentValid;
            e.Handled = true;
        }
        private void ApplyDisplayModelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string reason = string.Empty;
            // Reuses the cached model if an earlier step built one. Otherwise it builds a shallow
            // one, because Apply does not create a separate copy.
            if (synchronizedDisplayModel == null)
            {
                SynchronizeDisplayModel(false);
            }

            // Validation failure drops the cache, so that after the user corrects the tree the
            // next Apply rebuilds from the new contents.
            if (!CheckCanSave(synchronizedDisplayModel, ref reason))
            {
                synchronizedDisplayModel = null;
                MessageBox.Show(string.Format(GUIResources.errorCannotApplyDisplayModel, reason),
                    GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }

            ICommandAdapter commandAdapter = application.Services.GetService(typeof(ICommandAdapter)) as ICommandAdapter;
            if (commandAdapter == null)
            {
                synchronizedDisplayModel = null;
                MessageBox.Show(string.Format(GUIResources.errorCannotApplyDisplayModel, "Command Adapter Service not found."),
                   GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }

            // The rebuilt model takes the edited model's resource id, so the generator receives it
            // under the same identity even though it was never saved.
            synchronizedDisplayModel.SetResourceId(DisplayModel.ResourceId);
            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (ReferenceEquals(null, graphicsGenerator))
            {
                throw new InvalidOperationException("Graphics generator is not registered.");
            }

            // The generator's model is replaced first. Then TBGENERATEGRAPHIC is sent with no
            // arguments and the dialog closes. Apply writes nothing to the repository.
            graphicsGenerator.DisplayModel = synchronizedDisplayModel;
            commandAdapter.SendCommands(true, "TBGENERATEGRAPHIC", new string[0]);
            e.Handled = true;
            Close();
        }

        /// <summary>
        /// Serves the Save button, the Save menu and the Save As menu. Each path validates the
        /// synchronized model first, then saves it, and on success either refreshes the dialog or
        /// installs the model and closes.
        /// </summary>
        private void SaveCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string reason = string.Empty;
            if (synchronizedDisplayModel == null)
            {
                // Only Save As asks SaveToDisplayModel for a deep copy. If a cached model already
                // exists from an earlier attempt, it is reused as it is.
                var deepCopy = e.Command == SaveDisplayModelAsMenuCommand;
                SynchronizeDisplayModel(deepCopy);
            }

            if (!CheckCanSave(synchronizedDisplayModel, ref reason))
            {
                synchronizedDisplayModel = null;
                MessageBox.Show(string.Format(GUIResources.errorCannotSaveDisplayModel, reason),
                    GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                e.Handled = true;
                return;
            }

            // A file path is requested when the model has never been saved (no resource id) or the
            // dialog runs in SaveAs mode. Example: a brand-new model in Edit mode still prompts
            // for a path on Save.
            var isSaveAsDialog = DialogMode == EnhancedDisplayModelDialogMode.SaveAs;
            var isNewDisplayModelFile = string.IsNullOrEmpty(DisplayModel.ResourceId) || isSaveAsDialog;
            // Save As always prompts for a new path, whatever the resource id.
            if (e.Command == SaveDisplayModelAsMenuCommand)
            {
                if (SaveCurrentDisplayModel(true))
                {
                    MessageBox.Show(string.Format(GUIResources.MessageDisplayModelSaved,
                        synchronizedDisplayModel.ResourceId),
                        GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                    // The saved model becomes the dialog's model. The previous one is pushed to
                    // the recent list if it had a resource id, and the modified flags and cache
                    // are reset.
                    UpdateUI(synchronizedDisplayModel, DisplayModel);
                }
            }
            else if (e.Command == SaveDisplayModelMenuCommand)
            {
                if (SaveCurrentDisplayModel(isNewDisplayModelFile))
                {
                    MessageBox.Show(string.Format(GUIResources.MessageDisplayModelSaved,
                        synchronizedDisplayModel.ResourceId),
                        GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                    UpdateUI(synchronizedDisplayModel, DisplayModel);
                }
            }
            else if (e.Command == SaveDisplayModelButtonCommand)
            {
                // The toolbar Save also makes the saved model the generator's active model, then
                // closes the dialog instead of refreshing it.
                if (SaveCurrentDisplayModel(isNewDisplayModelFile))
                {
                    IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
                    if (ReferenceEquals(null, graphicsGenerator))
                    {
                        throw new InvalidOperationException("Graphics generator is not registered.");
                    }

                    // The caller's original model, if any, has its documents detached before the
                    // new model is attached below.
                    if (originalDisplayModel != null)
                    {
                        graphicsGenerator.DetachDisplayModelDocuments(originalDisplayModel);
                        originalDisplayModel = null;
                    }
                    // Document user data and layer synchronization info are updated for the saved
                    // model before the generator receives it.
                    AddDocumentsUserData(synchronizedDisplayModel, true);
                    graphicsGenerator.DisplayModel = synchronizedDisplayModel;
                    // Records the saved model at the front of the generator's recent list, using
                    // its resource id and node name.
                    graphicsGenerator.Settings.PushLastUsedDisplayModel(synchronizedDisplayModel.ResourceId,
                        synchronizedDisplayModel.NodeName);

                    // close dialog after Save operation has been executed.
                    this.Close();
                }
            }

            e.Handled = true;
        }
        /// <summary>
        /// If the save-first prompt is not cancelled and does not fail, the dialog's model is
        /// replaced by a factory-made model with the default name. UpdateUI receives the old model
        /// so it can enter the recent list.
        /// </summary>
        private void NewDisplayModelExcuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AskSaveFirst())
            {
                return;
            }

            IDisplayModel dm = DisplayModel;
            DisplayModel = DisplayModelFactory.Create(this.Settings);
            DisplayModel.Definition.Name = DisplayModelResources.
                DefaultNewDisplayModelName;
            UpdateUI(DisplayModel, dm);
            e.Handled = true;
        }

        private void NewMapCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // New maps can only be added from the alphabetical view.
            e.CanExecute = ActiveTab == TabView.AlphabeticalView;
            e.Handled = true;
        }

        /// <summary>
        /// Builds a new map with a name unique among the current maps, ignoring case. Example: if
        /// maps with the default name and the default name plus " (1)" exist, the loop settles on
        /// the default name plus " (2)".
        /// </summary>
        private void NewMapExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IDisplayModelMap newMap = DisplayModelMapFactory.Create(this.Settings);
            newMap.NodeName = DisplayModelResources.DefaultNewDisplayModelMapName;
            int i = 1;
            while (treeViewData.Maps.Any(map =>
                                         map.MapName.Equals(newMap.NodeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                newMap.NodeName = DisplayModelResources.DefaultNewDisplayModelMapName + string.Format(" ({0})", i);
                i++;
            }

            // The count includes the map being added, so the window layout below is only
            // recalculated when the new map is not the only one.
            int count = treeViewData.Maps.Count + 1;
            int display = 0;
            // The existing maps are tiled side by side. maxWidth is 100 divided by the map count,
            // rounded to the nearest multiple of 5. Example: with 3 maps plus the new one, 100/4/5
            // = 5, so the width is 25 and the maps get X = 0, 25 and 50, with the new map at 75.
            // With 2 maps plus the new one, 100/3/5 rounds to 7, giving width 35 and positions 0,
            // 35 and 70.
            if (count > 1)
            {
                // Generate the map's window location automatically.
                double maxWidth = Math.Round(100d / count / 5d, 0) * 5d;
                foreach (MapNodeData map in treeViewData.Maps)
                {
                    IDisplayModelMap displayMap = map.Map;
                    // A missing window status is filled with the default, so every existing map
                    // has one before it is repositioned.
                    if (displayMap.Definition.WindowStatus == null)
                    {
                        displayMap.Definition.WindowStatus = DefaultDisplayModelCreator.DefaultWindowStatus;
                    }

                    // A maximized map is switched to normal with the default top and height, so
                    // that the X and width assigned next describe its window.
                    if (map.WindowState == WindowStatusTypeWindowState.Maximized)
                    {
                        map.WindowState = WindowStatusTypeWindowState.Normal;
                        map.Y = DefaultDisplayModelCreator.DefaultWindowStatus.Top;
                        map.Height = DefaultDisplayModelCreator.DefaultWindowStatus.Height;
                    }

                    map.X = display * maxWidth;
                    map.Width = maxWidth;
                    display++;
                }

                // After the loop, display equals the number of existing maps, so the new map takes
                // the last slot.
                WindowStatusType windowStatus = newMap.Definition.WindowStatus;
                windowStatus.WindowState = WindowStatusTypeWindowState.Normal;
                windowStatus.Left = display * maxWidth;
                windowStatus.Width = maxWidth;
            }
            
            treeViewData.Maps.Add(new MapNodeData(newMap));

            // Adding a map is tracked through the dialog-level flag, which lets Save and Apply run
            // and makes the save-first prompt appear.
            DisplayModelModified = true;

            e.Handled = true;
        }

        /// <summary>
        /// After the save-first prompt, shows a file dialog and loads the chosen file.
        /// </summary>
        private void OpenDisplayModelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AskSaveFirst())
            {
                return;
            }

            OpenDisplayModel();

            e.Handled = true;
        }

        /// <summary>
        /// Builds a default model from the workspace and shows it only if creation succeeded.
        /// Otherwise the current model stays in place.
        /// </summary>
        private void OpenDefaultExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AskSaveFirst())
            {
                return;
            }

            IDisplayModel model = null;
            IDisplayModel dm = DisplayModel;
            if (OpenDefaultDisplayModel(ref model))
            {
                UpdateUI(model, dm);
            }

            e.Handled = true;
        }

        /// <summary>
        /// The resource id comes from the Tag that UpdateOpenRecentMenu stored on each recent menu
        /// item.
        /// </summary>
        private void OpenRecentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AskSaveFirst())
            {
                return;
            }

            MenuItem source = e.Source as MenuItem;
            if (source != null)
            {
                string resourceId = source.Tag as string;
                LoadDisplayModel(resourceId);
            }

            e.Handled = true;
        }

        /// <summary>
        /// After the repository dialog closes, the repository tree is re-pointed at the generator's
        /// repository directory, but only if the dialog reports a change.
        /// </summary>
        private void ChangeDefaultRepositoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DefaultRepositoryDialog defaultReposirotyDialog = new DefaultRepositoryDialog(application);
            defaultReposirotyDialog.ShowDialog();
            if (defaultReposirotyDialog.RepositoryChanged)
            {
                RepositoryTreeView.RepositoryPath = DisplayModelRepositoryPath;
            }
        }

        /// <summary>
        /// The dialog closes only when the save-first prompt neither is cancelled nor fails to
        /// save.
        /// </summary>
        private void CancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AskSaveFirst())
            {
                return;
            }

            Close();
        }

        /// <summary>
        /// The toolbar delete buttons target ViewTabControl, so their queries arrive with the tab
        /// control as source and also require keyboard focus inside the tabs. The menu item targets
        /// the window and accepts either a tree selection or a layer properties selection.
        /// </summary>
        private void DeleteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                e.CanExecute = ViewTabHasFocus && treeViewData.SelectedNodes.Count > 0;
            }
            else
            {
                e.CanExecute = treeViewData.SelectedNodes.Count > 0
                    || LayerPropertiesListView.SelectedItems.Count > 0;
            }

            e.Handled = true;
        }

        private void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // RemoveSelectedItems decides for itself which selection to delete, based on keyboard
            // focus, and asks for confirmation.
            RemoveSelectedItems();

            e.Handled = true;
        }

        private void RenameCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Renaming works on exactly one selected node, and only while the view tab has focus.
            e.CanExecute = ViewTabHasFocus && treeViewData.SelectedNodes.Count == 1;
            e.Handled = true;
        }

        /// <summary>
        /// Puts the selected node into edit mode in the tree of the active tab, unless that tree is
        /// already editing. Other tabs do nothing.
        /// </summary>
        private void RenameExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (ActiveTab == TabView.AlphabeticalView
                && !AlphabeticalOrderTreeView.IsInEditableState)
            {
                AlphabeticalOrderTreeView.ChangeNodeEditable(treeViewData.SelectedNodes[0]);
            }
            else if (ActiveTab == TabView.DrawOrderView
                && !DrawOrderTreeView.IsInEditableState)
            {
                DrawOrderTreeView.ChangeNodeEditable(treeViewData.SelectedNodes[0]);
            }

            e.Handled = true;
        }

        private void AddItemCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Items can be added from the repository only while the alphabetic view is active and
            // the repository selection is an insertable map or layer.
            e.CanExecute = treeViewData.View is AlphabeticView
            && selectedRepositoryNode != null
            && (selectedRepositoryNode is InsertableMapNode
            || selectedRepositoryNode is InsertableLayerNode);

            e.Handled = true;
        }

        /// <summary>
        /// Dispatches on the repository selection's type. A layer goes to the map chosen by
        /// GetMapToAdd; a map is added to the model with its layers.
        /// </summary>
        private void AddItemExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            object selectedNode = selectedRepositoryNode;
            if (selectedNode is InsertableLayerNode)
            {
                AddLayerToTreeViewData(selectedNode as InsertableLayerNode);
            }
            else if (selectedNode is InsertableMapNode)
            {
                AddMapToTreeViewData(selectedNode as InsertableMapNode);
            }

            e.Handled = true;
        }

        private void MoveUpLayersCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Availability depends on focus in the view tab and on whether any selected layer has
            // an unselected neighbour in the direction of the move.
            e.CanExecute = ViewTabHasFocus && CanLayersMoveUpOrDown(true);
            e.Handled = true;
        }

        /// <summary>
        /// Each map that contains a selected layer is asked once to move its selected layers up.
        /// Distinct keeps a map with several selected layers from being moved twice. CanExecute has
        /// already ensured that only layers are selected, so every element here is a LayerNodeData.
        /// </summary>
        private void MoveUpLayersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedItems = treeViewData.SelectedNodes;
            var selectedLayers = selectedItems.Select(selectedNode => selectedNode as LayerNodeData);
            var relatedMaps = selectedLayers.Select(layerNode => layerNode.MapNode).Distinct();
            foreach (var map in relatedMaps)
            {
                treeViewData.MoveLayersUp(map);
            }

            // Scrolls the draw-order tree so that the first selected layer stays visible after the
            // move.
            DrawOrderTreeView.BringFistSelectedNodeToView();
            e.Handled = true;
        }

        private void MoveDownLayersCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewTabHasFocus && CanLayersMoveUpOrDown(false);
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of MoveUpLayersExecuted, calling MoveLayersDown once for each affected map.
        /// </summary>
        private void MoveDownLayersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedItems = treeViewData.SelectedNodes;
            var selectedLayers = selectedItems.Select(selectedNode => selectedNode as LayerNodeData);
            var relatedMaps = selectedLayers.Select(layerNode => layerNode.MapNode).Distinct();
             
            foreach (var map in relatedMaps)
            {
                treeViewData.MoveLayersDown(map);
            }

            DrawOrderTreeView.BringFistSelectedNodeToView();
            e.Handled = true;
        }

        private void CutCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cutting is limited to the alphabetical view with something selected. A query from a
            // toolbar button, whose source is the tab control, also needs focus inside the tabs.
            e.CanExecute = ActiveTab == TabView.AlphabeticalView
                && treeViewData.SelectedNodes.Count > 0;

            if (e.Source is TabControl)
            {
                e.CanExecute = e.CanExecute && ViewTabHasFocus;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Copies the selection to the internal clipboard, then removes each node: a map together
        /// with its layers, a layer alone. The loop runs over an array copy, so removals that
        /// change the selection list do not disturb it.
        /// </summary>
        private void CutOnExecute(object sender, ExecutedRoutedEventArgs e)
        {
            IList<INodeSelected> selectedNodes = treeViewData.SelectedNodes;
            CopyItemsToInternalClipboard(selectedNodes);
            foreach (var selectedNode in selectedNodes.ToArray())
            {
                if (selectedNode is MapNodeData)
                {
                    treeViewData.RemoveMapWithLayers(selectedNode as MapNodeData);
                }
                else if (selectedNode is LayerNodeData)
                {
                    treeViewData.RemoveLayer(selectedNode as LayerNodeData);
                }
            }

            e.Handled = true;
        }

        private void CopyCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rules as cutting: alphabetical view, a non-empty selection, and focus when the
            // command comes from the toolbar.
            e.CanExecute = ActiveTab == TabView.AlphabeticalView
                && treeViewData.SelectedNodes.Count > 0;
            if (e.Source is TabControl)
            {
                e.CanExecute = e.CanExecute && ViewTabHasFocus;
            }
            e.Handled = true;
        }

        private void CopyOnExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CopyItemsToInternalClipboard(treeViewData.SelectedNodes);
            e.Handled = true;
        }

        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Pasting depends on the internal clipboard, not the system clipboard. The clipboard
            // survives loading another model in this dialog, so items can be pasted into a
            // different model.
            e.CanExecute = ActiveTab == TabView.AlphabeticalView
                && displayModelClipboard.Count > 0;
            if (e.Source is TabControl)
            {
                e.CanExecute = e.CanExecute && ViewTabHasFocus;
            }
            e.Handled = true;
        }

        /// <summary>
        /// When the clipboard holds more than one map, or more than one layer, the add dialogs are
        /// shown with the option for the whole group. Once a returned option has bit 16 set, later
        /// items of that kind pass that option as the default and show no dialog.
        /// </summary>
        private void PasteOnExecute(object sender, ExecutedRoutedEventArgs e)
        {
            bool applygroupOpt4Map = displayModelClipboard.Count(node => node is IDisplayModelMap) > 1;
            bool firstMapToPaste = true;
            int preMapDialogResult = -1;

            bool applyGroupOpt4Layer = displayModelClipboard.Count(node => node is IDisplayModelMapLayer) > 1;
            bool firstLayerToPaste = true;
            int preLayerDialogResult = -1;

            //The pasting item is from other Display model, so in internal clipboard.
            foreach (var xmlItem in displayModelClipboard)
            {
                if (xmlItem != null && xmlItem is IDisplayModelMapLayer)
                {
                    // Each pasted layer goes to the map chosen by GetMapToAdd. That is the last
                    // selected map, otherwise the map of the last selected layer, otherwise the
                    // last map, creating one if there are none.
                    MapNodeData mapToAdd = GetMapToAdd();
                    var layer = (IDisplayModelMapLayer)xmlItem;
                    // The object returned by Clone is what gets inserted. The clipboard entry
                    // itself stays in the list for later pastes.
                    var layerToAdd = (IDisplayModelMapLayer)((ICloneable)layer).Clone();
                    // A referenced layer keeps its link by getting the source's resource id. Any
                    // other layer is inserted as unreferenced.
                    if (layer.IsReferencedLayer && layer.ResourceId != null)
                    {
                        layerToAdd.SetResourceId(layer.ResourceId);
                    }
                    else
                    {
                        layerToAdd.IsReferencedLayer = false;
                    }
                    var newLayerNode = new LayerNodeData(layerToAdd, treeViewData.LayerSource);

                    // removeOriginalLayer is false because the pasted node is new and not yet in
                    // the tree.
                    int option = AddLayerToMap(newLayerNode, mapToAdd, firstLayerToPaste, applyGroupOpt4Layer, preLayerDialogResult, false);
                    if ((option & 16) == 16)
                    {
                        firstLayerToPaste = false;
                        preLayerDialogResult = option;
                    }
                }
                else if (xmlItem != null && xmlItem is IDisplayModelMap)
                {
                    // A pasted map takes the same path as a map inserted from the repository, so
                    // name clashes are resolved the same way.
                    var repositoryItem = new InsertableMapNode(xmlItem as IDisplayModelMap);
                    int option = AddMapToDisplayModel(repositoryItem, firstMapToPaste, applygroupOpt4Map, preMapDialogResult);

                    if ((option & 16) == 16)
                    {
                        firstMapToPaste = false;
                        preMapDialogResult = option;
                    }
                }
            }

            e.Handled = true;
        }

        private void RepositoryLoadDisplayModelCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Loading is offered only when the repository selection is a display model entry.
            if (selectedRepositoryNode != null && selectedRepositoryNode is DisplayModelData)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
            e.Handled = true;
        }
        /// <summary>
        /// After the save-first prompt, loads the selected repository model by its full file path.
        /// If the file does not exist, nothing is loaded.
        /// </summary>
        private void RepositoryLoadDisplayModelOnExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DisplayModelData model = selectedRepositoryNode as DisplayModelData;
            if (model != null)
            {
                if (!AskSaveFirst())
                {
                    return;
                }
                if (model.DisplayModelFileExists)
                    LoadDisplayModel(model.DisplayModelFile.FullName);
            }
            e.Handled = true;
        }

        private void AlwaysReferenceLayersChangedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The setting is toggled by writing the negation of its current value.
            ISettings settings = application.Services.GetService<ISettings>();
            if (ReferenceEquals(null, settings))
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            settings.WriteAlwaysReferenceLayers(!settings.AlwaysReferenceLayers);
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the desktop help topic for this dialog.
            HelpUtility.ShowDesktopHelp(Properties.Resources.Help_DMPropertiesDialog);
        }

        /// <summary>
        /// Registers the handler pair for every command on the window, then attaches the commands
        /// to controls. The CommandTarget chosen for each control decides e.Source in the
        /// CanExecute handlers. Toolbar buttons that target ViewTabControl get the extra focus
        /// checks; menu items that target the window do not.
        /// </summary>
        private void SetCommands()
        {
            //Add Key command binding
            this.CommandBindings.Add(new CommandBinding(SaveDisplayModelButtonCommand,
                SaveCommandExecuted, SaveDisplayModelCanExecute));
            this.CommandBindings.Add(new CommandBinding(SaveDisplayModelMenuCommand,
               SaveCommandExecuted, SaveDisplayModelCanExecute));
            this.CommandBindings.Add(new CommandBinding(SaveDisplayModelAsMenuCommand,
               SaveCommandExecuted, SaveDisplayModelCanExecute));

            this.CommandBindings.Add(new CommandBinding(ApplyDisplayModelCommand,
                ApplyDisplayModelExecuted, ApplyDisplayModelCanExecute));
            this.CommandBindings.Add(new CommandBinding(NewDisplayModelCommand,
                NewDisplayModelExcuted));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.New,
                NewMapExecuted, NewMapCanExecute));
            this.CommandBindings.Add(new CommandBinding(OpenDisplayModelCommand,
                OpenDisplayModelExecuted));
            this.CommandBindings.Add(new CommandBinding(OpenDefaultCommand,
                OpenDefaultExecuted));
            this.CommandBindings.Add(new CommandBinding(OpenRecentCommand,
                OpenRecentExecuted));
            this.CommandBindings.Add(new CommandBinding(ChangeDefaultRepositoryCommand,
                ChangeDefaultRepositoryExecuted));
            this.CommandBindings.Add(new CommandBinding(CancelCommand,
                CancelExecuted));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete,
                DeleteExecuted, DeleteCanExecute));
            this.CommandBindings.Add(new CommandBinding(RenameCommand,
                RenameExecuted, RenameCanExecute));

            this.CommandBindings.Add(new CommandBinding(MoveUpLayersCommand,
                MoveUpLayersExecuted, MoveUpLayersCanExecute));
            this.CommandBindings.Add(new CommandBinding(MoveDownLayersCommand,
                MoveDownLayersExecuted, MoveDownLayersCanExecute));
            this.CommandBindings.Add(new CommandBinding(AddItemCommand,
                AddItemExecuted, AddItemCanExecute));

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut,
                CutOnExecute, CutCanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy,
                CopyOnExecute, CopyCanExecute));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste,
                PasteOnExecute, PasteCanExecute));

            this.CommandBindings.Add(new CommandBinding(RepositoryLoadDisplayModelCommand,
                RepositoryLoadDisplayModelOnExecute, RepositoryLoadDisplayModelCanExecute));
            this.CommandBindings.Add(new CommandBinding(RepositoryAddToDisplayModelCommand,
                AddItemExecuted, AddItemCanExecute));

            this.CommandBindings.Add(new CommandBinding(AlwaysReferenceLayersChangedCommand,
                AlwaysReferenceLayersChangedExecuted));
            this.CommandBindings.Add(new CommandBinding(HelpCommand,
                HelpExecuted));

            // F1 runs the same help command as the Help button.
            this.InputBindings.Add(new KeyBinding(HelpCommand, new KeyGesture(Key.F1)));

            //Add Button and MenuItem command and command target.
            SaveButton.Command = SaveDisplayModelButtonCommand;
            SaveButton.CommandTarget = this;

            SaveMenu.Command = SaveDisplayModelMenuCommand;
            SaveMenu.CommandTarget = this;

            SaveAsMenu.Command = SaveDisplayModelAsMenuCommand;
            SaveAsMenu.CommandTarget = this;

            // Apply is reachable from both a button and a menu, and both share the window as
            // target.
            ApplyButton.CommandTarget = ApplyMenu.CommandTarget = this;
            ApplyButton.Command = ApplyMenu.Command = ApplyDisplayModelCommand;
            NewDisplayModelMenu.Command = NewDisplayModelCommand;
            NewDisplayModelMenu.CommandTarget = this;
            NewMapMenu.Command = NewMapButton.Command = ApplicationCommands.New;
            NewMapMenu.CommandTarget = NewMapButton.CommandTarget = this;
            OpenDisplayModelMenu.Command = OpenDisplayModelButton.Command = OpenDisplayModelCommand;
            OpenDefaultDisplayModelMenu.Command = OpenDefaultCommand;
            OpenDefaultDisplayModelMenu.CommandTarget = this;
            ChangeDefaultRepositoryMenu.Command = ChangeDefaultRepositoryCommand;
            ChangeDefaultRepositoryMenu.CommandTarget = this;
            CancelButton.Command = CloseMenu.Command = CancelCommand;
            CancelButton.CommandTarget = CloseMenu.CommandTarget = this;
            // The delete and rename buttons in both tabs target the tab control, so
            // DeleteCanExecute and RenameCanExecute see it as the source.
            DeleteButtonAt.Command = DeleteButtonDot.Command = DeleteMenu.Command = ApplicationCommands.Delete;
            DeleteButtonAt.CommandTarget = DeleteButtonDot.CommandTarget = ViewTabControl;
            RenameButtonAt.Command = RenameButtonDot.Command = RenameCommand;
            RenameButtonAt.CommandTarget = RenameButtonDot.CommandTarget = ViewTabControl;
            AddButton.Command = AddItemCommand;
            MoveUpButton.Command = MoveUpLayersCommand;
            MoveUpButton.CommandTarget = this;
            MoveDownButton.Command = MoveDownLayersCommand;
            MoveDownButton.CommandTarget = this;

            // The cut, copy and paste buttons target the tab control, while their menu items
            // target the window. Only the buttons therefore require focus inside the tabs.
            CutButton.Command = CutMenu.Command = ApplicationCommands.Cut;
            CutButton.CommandTarget = ViewTabControl;
            CutMenu.CommandTarget = this;

            CopyButton.Command = CopyMenu.Command = ApplicationCommands.Copy;
            CopyButton.CommandTarget = ViewTabControl;
            CopyMenu.CommandTarget = this;

            PasteButton.Command = PasteMenu.Command = ApplicationCommands.Paste;
            PasteButton.CommandTarget = ViewTabControl;
            PasteMenu.CommandTarget = this;

            AlwaysRefernceLayersMenu.Command = AlwaysReferenceLayersChangedCommand;
            AlwaysRefernceLayersMenu.CommandTarget = this;

            HelpButton.Command = HelpCommand;
            HelpButton.CommandTarget = this;

            // The context menu comes from the window resources and is addressed by position. Item
            // 0 loads a model and item 2 adds to the model, so reordering the XAML items changes
            // which command each gets.
            ContextMenu repositoryContextMenu =
                (ContextMenu)this.Resources["RepositoryNodeContextMenu"];
            MenuItem openDisplayModelMenuOnContextMenu = (MenuItem)repositoryContextMenu.Items[0];
            MenuItem pasteMenuOnContextMenu = (MenuItem)repositoryContextMenu.Items[2];

            openDisplayModelMenuOnContextMenu.Command = RepositoryLoadDisplayModelCommand;
            pasteMenuOnContextMenu.Command = RepositoryAddToDisplayModelCommand;
        }

        public Application Application
        {
            get { return application; }
        }

        /// <summary>
        /// Looks up the settings service on every access and throws when it is not registered.
        /// </summary>
        public ISettings Settings
        {
            get
            {
                ISettings settings = application.Services.GetService<ISettings>();
                if (ReferenceEquals(null, settings))
                {
                    throw new InvalidOperationException("ISettings service is not registered.");
                }

                return settings;
            }
        }

        /// <summary>
        /// The model the dialog currently shows. UpdateUI replaces it. Saving and applying work on
        /// synchronizedDisplayModel, which is built from treeViewData, rather than on this object
        /// directly.
        /// </summary>
        public IDisplayModel DisplayModel
        {
            get; private set;
        }
        /// <summary>
        /// Set once from the constructor argument. It drives the title texts, whether the Apply
        /// button is visible, and whether Save is enabled without changes.
        /// </summary>
        private EnhancedDisplayModelDialogMode DialogMode
        {
            get; set;
        }

        /// <summary>
        /// Covers changes held by the dialog itself: the name, the show-deleted flag and new maps.
        /// Tree and layer property changes are tracked separately in treeViewData.
        /// </summary>
        internal bool DisplayModelModified { get; set; }
        public string DisplayModelName
        {
            get
            {
                // A null text is reported as an empty string, so callers can trim or compare
                // without a null check.
                return (this.DMNameTextBox.Text == null) ? string.Empty : this.DMNameTextBox.Text;
            }
            private set
            {
                // The handler is detached around the assignment, so setting the name in code
                // neither marks the model modified nor raises DialogDisplayModelModified.
                DMNameTextBox.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(DMNameTextBox_TextChanged);
                DMNameTextBox.Text = (value == null) ? string.Empty : value;
                DMNameTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(DMNameTextBox_TextChanged);
            }
        }

        /// <summary>
        /// Backing field for ShowDeleted. The constructor writes it directly, so loading the
        /// model's value does not set the modified flag.
        /// </summary>
        private bool showDeleted;
        public bool ShowDeleted
        {
            get { return showDeleted; }
            set
            {
                // Any assignment through the property counts as a change, even when the value is
                // the same.
                showDeleted = value;
                DisplayModelModified = true;
            }
        }
        /// <summary>
        /// The repository root directory of the graphics generator. It is used for file dialogs,
        /// resource id conversion and the repository tree.
        /// </summary>
        public string DisplayModelRepositoryPath
        {
            get
            {
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                if (ReferenceEquals(null, generator))
                {
                    throw new InvalidOperationException("Graphics generator is not registered.");
                }

                // Resource ids are computed relative to this full path.
                return (generator.DisplayModelRepository.RepositoryDirectory.FullName);
            }
        }

        /// <summary>
        /// The internal clipboard, owned by this dialog. Copy and cut clear it before filling it
        /// with saved map and layer objects, and paste reads from it.
        /// </summary>
        private readonly IList<IDisplayModelXmlItem> displayModelClipboard = new List<IDisplayModelXmlItem>();

        /// <summary>
        /// The application and display model must not be null. The original display model may be
        /// null, and the mode selects texts and button states.
        /// </summary>
        public EnhancedDisplayModelPropertiesDialog(
            [NotNull] Application application,
            [NotNull] IDisplayModel displayModel,
            [CanBeNull] IDisplayModel originalDisplayModel,
            EnhancedDisplayModelDialogMode mode)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application", "Argument application cannot be of null reference");
            }
            if (displayModel == null)
            {
                throw new ArgumentNullException("displayModel", "Argument displayModel cannot be of null reference");
            }

            // Named controls exist only after InitializeComponent, so every control access below
            // must come after it.
            InitializeComponent();
            this.Icon = WPFIcons.GetWindowIcon(IconNames.DisplayModelManagerIcon);

            this.application = application;
            this.DisplayModel = displayModel;
            this.originalDisplayModel = originalDisplayModel;
            this.DialogMode = mode;
            this.DataContext = this;

            //Update texts
            string modeTitle = GUIResources.ResourceManager.GetString(mode + "Mode", GUIResources.Culture);
            // The title text is looked up under the mode's name followed by "Mode". Each dialog
            // mode needs a matching resource entry; without one, GetString returns null and the
            // title ends with the separator.
            this.Title = GUIResources.DisplayModelTitle + " - " + modeTitle;
            // The main instruction uses the key "MainInstruction" followed by the mode name.
            string mainInstruction = GUIResources.ResourceManager.GetString(
                "MainInstruction" + mode, GUIResources.Culture);
            this.MainInstructionTextBlock.Text = mainInstruction;

            //Add event handler for code usage event
            this.ViewTabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ViewTab_SelectionChanged);
            this.LayerPropertiesListView.SelectionChanged += new SelectionChangedEventHandler(LayerPropertiesListView_SelectionChanged);

            // Apply is only offered when editing. The button stays in the layout but is hidden.
            if (DialogMode != EnhancedDisplayModelDialogMode.Edit)
            {
                ApplyButton.Visibility = System.Windows.Visibility.Hidden;
            }

            // The show-deleted check box appears only when some workspace document has a
            // job-enabled connection.
            if (this.application.Workspace != null &&
                CheckForJobEnabledDocumentsInWorkspace(this.application.Workspace))
            {
                ShowDeletedCheckBox.Visibility = System.Windows.Visibility.Visible;
            }

            // The model's own ShowDeleted value is copied into the field without marking the
            // dialog modified.
            showDeleted = this.DisplayModel.Definition.ShowDeleted;

            ISettings settings = application.Services.GetService<ISettings>();
            if (ReferenceEquals(null, settings))
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            // The persisted last repository is preferred. An empty setting falls back to the
            // generator's repository directory.
            if (!string.IsNullOrEmpty(settings.LastOpenedRepository))
            {
                lastOpenedRepository = settings.LastOpenedRepository;
            }
            else
            {
                lastOpenedRepository = DisplayModelRepositoryPath;
            }
            
            AlwaysRefernceLayersMenu.IsChecked = settings.AlwaysReferenceLayers;

            // The name handler is attached before DisplayModelName is assigned below. The setter
            // detaches it around its own assignment, so the initial name does not count as a
            // change.
            DMNameTextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.DMNameTextBox_TextChanged);
            RepositoryTreeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(RepositoryTreeView_SelectedItemChanged);

            // The recent tree updates selectedRepositoryNode on mouse up, while the repository
            // tree uses selection changes.
            this.RecentUsedTreeView.MouseUp += new System.Windows.Input.MouseButtonEventHandler(RecentUsedTreeView_MouseUp);

            // To hide the menu of menu button
            AlphabeticViewToolBar.Loaded += new RoutedEventHandler(ToolBar_Loaded);
            // Both toolbars remove their overflow buttons once loaded.
            DrawOrderViewToolBar.Loaded += new RoutedEventHandler(ToolBar_Loaded);

            DisplayModelName = this.DisplayModel.Definition.Name;

            // The tree data object is taken from the window's resources rather than created here.
            // SetCommands handlers and UpdateUI depend on it, so it must be assigned before they
            // run.
            treeViewData = this.Resources["TreeViewDataObject"] as DisplayModelTreeViewData;
            // The repository directory is shown as a wrapping tooltip on the repository label
            // panel.
            TextBlock resourceDirText = new TextBlock();
            resourceDirText.TextWrapping = TextWrapping.Wrap;
            IGraphicsGenerator graphicsGenerator = this.application.Services.GetService<IGraphicsGenerator>();
            if (ReferenceEquals(null, graphicsGenerator))
            {
                throw new InvalidOperationException("Graphics generator is not registered.");
            }
            resourceDirText.Text = graphicsGenerator.DisplayModelRepository.RepositoryDirectory.FullName;
            DisplayModelRepositoryLabelStackPanel.ToolTip = resourceDirText;

            // The commands are wired first. UpdateUI then receives a null old model, so nothing is
            // pushed to the recent list on first display.
            SetCommands();
            UpdateUI(DisplayModel, null);
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Applied to each toolbar after it loads, because the overflow toggle only exists in
            // the visual tree by then.
            HideToolBarOverflowButton(sender as ToolBar);
        }

        private void ViewTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events that only add or only remove an item are ignored, such as the first
            // selection. Only a switch from one tab to another re-activates a view.
            if (e.AddedItems.Count == 0 || e.RemovedItems.Count == 0)
            {
                return;
            }

            TabItem tabItem = e.AddedItems[0] as TabItem;
            ActivateTab(tabItem);
        }

        private void DMNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Marks the dialog modified and notifies subscribers of each keystroke in the name
            // box.
            DisplayModelModified = true;
            if (DialogDisplayModelModified != null)
            {
                DialogDisplayModelModified(this, null);
            }
        }

        private void LayerPropertiesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors the list view's selection into LayerSource.SelectedItems, clearing it first
            // so that deselected rows disappear.
            treeViewData.LayerSource.SelectedItems.Clear();
            foreach (LayerPropertyItem item in LayerPropertiesListView.SelectedItems)
            {
                treeViewData.LayerSource.SelectedItems.Add(item);
            }
        }

        private void RecentUsedButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Toggles the recently used list. When shown, it gets row 2 of the repository panel at
            // 3 star height; when hidden, the row collapses to 0 pixels. The button image changes
            // to match.
            if (RecentUsedTreeView.Visibility == System.Windows.Visibility.Collapsed)
            {
                RecentUsedTreeView.Visibility = System.Windows.Visibility.Visible;
                RepositoryPanel.RowDefinitions[2].Height =
                    new GridLength(3, GridUnitType.Star);
                RecentUsedButtonImage.Source = DisplayModelImageResources.ExpandIcon;
            }
            else
            {
                RecentUsedTreeView.Visibility = System.Windows.Visibility.Collapsed;
                RepositoryPanel.RowDefinitions[2].Height =
                    new GridLength(0, GridUnitType.Pixel);
                RecentUsedButtonImage.Source = DisplayModelImageResources.CollapseIcon;
            }
        }

        /// <summary>
        /// Validates a layer name edited in the properties list. Blank or whitespace-only text
        /// reverts the cell. A name already used by a layer in the same map reverts it and shows an
        /// error. Any other name is passed to treeViewData.RenameLayer.
        /// </summary>
        private void LayerNameCellUpdated(object sender, PropertyChangedEventArgs e)
        {
            TextBoxCellTextUpdatedEventArgs eventArgs = e as TextBoxCellTextUpdatedEventArgs;
            TextBoxCell cell = sender as TextBoxCell;
            if (eventArgs != null && cell != null)
            {
                string newValue = eventArgs.NewText;
                string oldValue = eventArgs.OldText;
                if (!string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(newValue.Trim()))
                {
                    ListViewItem item = UIHelper.FindVisualAncestorByType<ListViewItem>(cell);
                    LayerPropertyItem propertyItem = item.DataContext as LayerPropertyItem;
                    // The tree node is found by reference equality between its layer and the layer
                    // behind the edited row.
                    LayerNodeData node = this.treeViewData.Layers.First(
                        layerNode => ReferenceEquals(layerNode.Layer, propertyItem.Layer));
                    if (node != null)
                    {
                        // This duplicate check uses string.Equals, so it is case-sensitive, unlike
                        // the case-insensitive name checks in AddLayerToMap.
                        bool layerNameDuplicated = node.MapNode.ChildNodes.Any(
                            nodeItem => (nodeItem is LayerNodeData && newValue.Equals((nodeItem as LayerNodeData).LayerName)));

                        //the same Layer name is dupicated
                        if (layerNameDuplicated)
                        {
                            // Writing the old value back to the cell restores what the user sees
                            // before the error is shown.
                            cell.Value = oldValue;

                            MessageBox.Show(string.Format(GUIResources.DuplicateLayerName, node.LayerName),
                            GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        else
                        {
                            this.treeViewData.RenameLayer(node, newValue);
                        }
                    }
                }
                else
                {
                    cell.Value = oldValue;
                }
            }
        }

        private void RecentUsedTreeView_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The recent tree's selection becomes the repository selection that the load and add
            // commands act on.
            selectedRepositoryNode = this.RecentUsedTreeView.SelectedItem;
        }
        private void RepositoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            selectedRepositoryNode = RepositoryTreeView.SelectedItem;
        }

        /// <summary>
        /// Rebuilds the header of the first context menu item each time the menu opens. The click
        /// handler is removed before being added, so repeated openings leave exactly one handler
        /// attached.
        /// </summary>
        private void ListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListViewItem listViewItem = (ListViewItem)sender;
            ContextMenu listViewContextMenu = listViewItem.ContextMenu;
            MenuItem removeLayerMenu = (MenuItem)listViewContextMenu.Items[0];
            removeLayerMenu.Click -= new RoutedEventHandler(ListViewContextMenuItem_Click);
            removeLayerMenu.Click += new RoutedEventHandler(ListViewContextMenuItem_Click);

            Label removeLayerMenuHeader = new Label();
            removeLayerMenuHeader.Style = this.Resources["LayerPropertyViewMenuItemStyle"] as Style;
            // With several rows selected, the header shows the count. With one, it shows that
            // layer's name. With none, the styled label stays empty.
            if (LayerPropertiesListView.SelectedItems.Count > 1)
            {
                removeLayerMenuHeader.Content = string.Format
                    (GUIResources.RemoveMultipleLayersMenu, LayerPropertiesListView.SelectedItems.Count);
            }
            else if (LayerPropertiesListView.SelectedItems.Count == 1)
            {
                string layerName = ((LayerPropertyItem)LayerPropertiesListView.SelectedItems[0]).LayerName;
                removeLayerMenuHeader.Content = string.Format(GUIResources.RemoveLayerMenu, layerName);
            }

            removeLayerMenu.Header = removeLayerMenuHeader;
        }

        void ListViewContextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelectedItems();
        }

        /// <summary>
        /// At least one map and one layer in the tree. Apply needs this, and Save checks the same
        /// condition inline.
        /// </summary>
        private bool IsContentValid
        {
            get
            {
                return treeViewData.Maps.Count > 0 && treeViewData.Layers.Count > 0;
            }
        }

        private void HideToolBarOverflowButton(ToolBar toolBar)
        {
            // Every toolbar item is forced to stay on the bar, and the overflow toggle, if found,
            // is collapsed so no empty overflow menu shows.
            foreach (FrameworkElement button in toolBar.Items)
            {
                ToolBar.SetOverflowMode(button, OverflowMode.Never);
            }

            ToggleButton overflowButton = UIHelper.FindVisualDescendantByType<ToggleButton>(toolBar);
            if (overflowButton != null)
            {
                overflowButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Disables the editing areas while a model loads or a default model is built. UnFreezeUI
        /// reverses exactly the same controls.
        /// </summary>
        private void FreezeUI()
        {
            this.DialogMenu.IsEnabled = false;
            this.ButtonPanel.IsEnabled = false;
            this.RepositoryTreeView.IsEnabled = false;
            this.ViewTabControl.IsEnabled = false;
            this.DMNameTextBox.IsEnabled = false;
            this.LayerPropertiesListView.IsEnabled = false;
        }

        private void UnFreezeUI()
        {
            this.DialogMenu.IsEnabled = true;
            this.ButtonPanel.IsEnabled = true;
            this.RepositoryTreeView.IsEnabled = true;
            this.ViewTabControl.IsEnabled = true;
            this.DMNameTextBox.IsEnabled = true;
            this.LayerPropertiesListView.IsEnabled = true;
        }

        /// <summary>
        /// Expects the tab's content to be a Grid whose second child is a DisplayModelTreeView. The
        /// shared data's View is set to that tree's view, and AddItemCanExecute checks it.
        /// </summary>
        private void ActivateTab(TabItem tabItem)
        {
            Grid grid = (Grid)tabItem.Content;
            DisplayModelTreeView treeView = (DisplayModelTreeView)grid.Children[1];
            treeView.Data.View = treeView.View;
        }

        /// <summary>
        /// Builds the cached model from the tree data. deepCopy is passed through to
        /// SaveToDisplayModel. The dialog's show-deleted flag is written to both ShowDeleted and
        /// ShowDeletedSpecified, so false is stored as unspecified. The name box text and the
        /// internal flag of the current model are copied over.
        /// </summary>
        private void SynchronizeDisplayModel(bool deepCopy)
        {
            this.synchronizedDisplayModel = treeViewData.SaveToDisplayModel(deepCopy);
            this.synchronizedDisplayModel.Definition.ShowDeleted =
                this.ShowDeleted;
            this.synchronizedDisplayModel.Definition.ShowDeletedSpecified =
                this.ShowDeleted;

            this.synchronizedDisplayModel.NodeName = this.DisplayModelName;
            this.synchronizedDisplayModel.IsInternal = this.DisplayModel.IsInternal;
        }

        /// <summary>
        /// Inserts a repository layer. The object returned by Clone is referenced to the repository
        /// resource when AlwaysReferenceLayers is set, and unreferenced otherwise. It is then added
        /// with a single dialog, no group option, and no prior node to remove.
        /// </summary>
        internal void AddLayerToMap(InsertableLayerNode repositoryLayer, MapNodeData mapToAdd)
        {
            IDisplayModelMapLayer layer = (IDisplayModelMapLayer)((ICloneable)repositoryLayer.Layer).Clone();
            ISettings settings = application.Services.GetService<ISettings>();
            if (ReferenceEquals(null, settings))
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            if (settings.AlwaysReferenceLayers)
            {
                layer.IsReferencedLayer = true;
                layer.SetResourceId(repositoryLayer.Layer.ResourceId);
            }
            else
            {
                layer.IsReferencedLayer = false;
            }
            var layerNode = new LayerNodeData(layer, treeViewData.LayerSource);
            AddLayerToMap(layerNode, mapToAdd, true, false, -1, false);
        }

        /// <summary>
        /// Adds layerNode to mapToAdd and resolves clashes. The returned option is -1 when no
        /// dialog or default was used. A layer with the same resource id selects the
        /// referenced-layer dialog. A name clash without such a match selects the name dialog. When
        /// showTaskDialog is false, defaultOption replaces either dialog. Clashes are acted on only
        /// when the name clashes. Without a name clash, the layer is appended to the map and option
        /// is returned as it is.
        /// </summary>
        internal int AddLayerToMap(LayerNodeData layerNode, MapNodeData mapToAdd, bool showTaskDialog,
            bool showTaskDialogOption, int defaultOption, bool removeOriginalLayer)
        {
            string hintName = layerNode.LayerName;
            string resourceId = layerNode.Layer.ResourceId;
            int referenceIndex = 0;
            // This query is deferred, so each later Any or Single call sees the Layers collection
            // as it is at that moment, including after a RemoveLayer.
            var layersInMap = treeViewData.Layers.Where(layer => ReferenceEquals(mapToAdd, layer.MapNode));
            bool alreadyExist = layersInMap.Any(
                layer => ResourceIdComparer.Instance.Equals(resourceId, layer.Layer.ResourceId));

            int option = -1;
            // Finds a free name by appending an increasing index to the incoming name, ignoring
            // case. Example: the map holds "Roads" and "Roads (1)" and the incoming layer is
            // "roads". Then hintName becomes "roads (2)" and referenceIndex is 2.
            while (layersInMap.Any(layer => layer.LayerName.Equals(hintName, StringComparison.InvariantCultureIgnoreCase)))
            {
                referenceIndex++;
                hintName = string.Format("{0} ({1})", layerNode.LayerName, referenceIndex);
            }

            if (alreadyExist)
            {
                if (showTaskDialog)
                {
                    option = TaskDialogLauncher.LaunchReferencedLayerAddReplaceTaskDialog(Title, resourceId, hintName, showTaskDialogOption);
                }
                else
                {
                    option = defaultOption;
                }
            }

            if (referenceIndex != 0)
            {
                if (option == -1)
                {
                    if (showTaskDialog)
                    {
                        option = TaskDialogLauncher.LaunchLayerAddReplaceTaskDialog
                            (Title, layerNode.LayerName, hintName, showTaskDialogOption);
                    }
                    else
                    {
                        option = defaultOption;
                    }
                }

                // When the low four bits of the option equal 5, the existing layer with the
                // incoming name replaces in place. The new node takes its index in Layers and is
                // attached to the target map. Single requires exactly one layer in the map with
                // that name, ignoring case.
                if ((option & 15) == 5)
                {
                    // When an existing tree node is being moved, it is taken out of its old place
                    // first, so it does not appear twice.
                    if (removeOriginalLayer)
                    {
                        treeViewData.RemoveLayer(layerNode);
                    }
                    var layer = layersInMap.Single(
                        layerInMap => layerInMap.LayerName.Equals(layerNode.LayerName, StringComparison.InvariantCultureIgnoreCase));
                    var layerIndex = treeViewData.Layers.IndexOf(layer);
                    layerNode.MapNode = mapToAdd;
                    treeViewData.Layers[layerIndex] = layerNode;
                }
                else if ((option & 15) == 6)
                {
                    if (removeOriginalLayer)
                    {
                        treeViewData.RemoveLayer(layerNode);
                    }
                    layerNode.LayerName = hintName;
                    if (alreadyExist)//always reference layer and reference path exist.
                    {
                        layerNode.Layer.IsReferencedLayer = false;
                        layerNode.Layer.SetResourceIdToNull();
                        layerNode.Layer.OriginalResourceId = null;
                        layerNode.UpdateLayerPropertyItem();
                    }
                    treeViewData.AddLayerToMap(mapToAdd, layerNode);
                }
            }
            else
            {
                if (removeOriginalLayer)
                {
                    treeViewData.RemoveLayer(layerNode);
                }
                treeViewData.AddLayerToMap(mapToAdd, layerNode);
            }
            // Callers keep this option to reuse it as the default for the next item of a group
            // paste.
            return option;
        }

        internal void AddLayerToTreeViewData(InsertableLayerNode repositoryLayer)
        {
            // The target map follows the same selection rules as pasting.
            MapNodeData mapToAdd = GetMapToAdd();
            AddLayerToMap(repositoryLayer, mapToAdd);
        }

        internal void AddMapToTreeViewData(InsertableMapNode repositoryMap)
        {
            // A single map insertion: shows the dialog without a group option and with no default.
            AddMapToDisplayModel(repositoryMap, true, false, -1);
        }

        /// <summary>
        /// Adds a repository or clipboard map with all its layers. A free name is found first; this
        /// check uses case-sensitive Equals. Example: with "Base" already present, the hint becomes
        /// "Base (1)" and mapCount is 1. Each layer is wrapped in a node linked to the new map.
        /// With a clash, low bits 5 replace the existing map and low bits 6 add the new one under
        /// the hint name. Without a clash, it is added directly and -1 is returned.
        /// </summary>
        internal int AddMapToDisplayModel(InsertableMapNode repositoryMap, bool showTaskDialog, bool showTaskDilaogOption, int defaultOption)
        {
            IDisplayModelMap map = (IDisplayModelMap)((ICloneable)repositoryMap.Map).Clone();

            MapNodeData mapNode = new MapNodeData(map);
            int mapCount = 0;
            int option = -1;
            string hintName = mapNode.MapName;

            while (treeViewData.Maps.Any(
                             map1 => map1.MapName.Equals(hintName)))
            {
                mapCount = mapCount + 1;
                hintName = string.Format("{0} ({1})", mapNode.MapName, mapCount);
            }

            List<LayerNodeData> mapLayers = new List<LayerNodeData>();
            ISettings settings = null;
            foreach (IDisplayModelMapLayer displayModelLayer in map.Layers)
            {
                // The settings service is looked up only once and only if the map has layers.
                settings = settings ?? application.Services.GetService<ISettings>();
                if (ReferenceEquals(null, settings))
                {
                    throw new InvalidOperationException("ISettings service must be registered.");
                }

                // With AlwaysReferenceLayers on, layers that remember an original resource are
                // turned back into references to it. Other layers keep their current state.
                if (settings.AlwaysReferenceLayers && displayModelLayer.OriginalResourceId != null)
                {
                    displayModelLayer.IsReferencedLayer = true;
                    displayModelLayer.SetResourceId(displayModelLayer.OriginalResourceId);
                }

                LayerNodeData node = new LayerNodeData(displayModelLayer, treeViewData.LayerSource);
                node.MapNode = mapNode;
                mapLayers.Add(node);
            }
            if (mapCount != 0)
            {
                if (showTaskDialog)
                {
                    option = TaskDialogLauncher.LaunchMapAddReplaceTaskDialog(Title, mapNode.MapName, hintName, showTaskDilaogOption);
                }
                else
                {
                    option = defaultOption;
                }

                if ((option & 15) == 5)
                {
                    // Replacing finds the clashing map ignoring case and removes it together with
                    // its layers before the new map and layers are added.
                    var mapToRemove = treeViewData.Maps.Single(
                        map1 => map1.MapName.Equals(mapNode.MapName, StringComparison.InvariantCultureIgnoreCase));
                    treeViewData.RemoveMapWithLayers(mapToRemove);

                    treeViewData.AddMapWithLayers(mapNode, mapLayers);
                }
                else if ((option & 15) == 6)
                {
                    mapNode.MapName = hintName;

                    treeViewData.AddMapWithLayers(mapNode, mapLayers);
                }
            }
            else
            {
                treeViewData.AddMapWithLayers(mapNode, mapLayers);
            }

            return option;
        }

        /// <summary>
        /// Without a selection, the last map is used. If there is none, the New command is executed
        /// first, so a map exists before Last() is read. With a selection, the last selected map
        /// wins; otherwise the map of the last selected node, which is treated as a layer, is used.
        /// </summary>
        private MapNodeData GetMapToAdd()
        {
            MapNodeData mapToAdd;
            if (treeViewData.SelectedNodes.Count == 0)
            {
                if (treeViewData.Maps.Count == 0)
                {
                    ApplicationCommands.New.Execute(null, null);
                }
                mapToAdd = treeViewData.Maps.Last();
            }
            else
            {
                var mapNodes = treeViewData.SelectedNodes.Where(node => node is MapNodeData);
                if (mapNodes.Count() == 0)
                {
                    mapToAdd = (treeViewData.SelectedNodes.Last() as LayerNodeData).MapNode;
                }
                else
                {
                    mapToAdd = mapNodes.Last() as MapNodeData;
                }
            }

            return mapToAdd;
        }

        /// <summary>
        /// Saves synchronizedDisplayModel. With newDisplayModel, it asks for a file path and
        /// converts it to a resource id relative to the repository. Otherwise it saves under the
        /// existing identity. It returns false, with the cache cleared, when the user cancels the
        /// file dialog, no drawing is open, or saving throws.
        /// </summary>
        private bool SaveCurrentDisplayModel(bool newDisplayModel)
        {
            string resourceId = string.Empty;
            string displayModelName = string.Empty;
            if (newDisplayModel)
            {
                // The suggested file name is the model name cut at the first character that is
                // invalid in file names, then trimmed. Example: the name "Roads/Main" suggests
                // "Roads".
                int index = this.DisplayModelName.IndexOfAny(Path.GetInvalidFileNameChars());
                string initialFileName;
                if (index == -1)
                {
                    initialFileName = this.DisplayModelName.Trim();
                }
                else
                {
                    initialFileName = this.DisplayModelName.Substring(0, index).Trim();
                }

                string filePath = SelectFilePath(this.DisplayModelRepositoryPath, initialFileName,
                    GUIResources.SaveDMFileDialogTitle, Constants.DMFileFilter);

                if (String.IsNullOrEmpty(filePath))
                {
                    synchronizedDisplayModel = null;
                    return false;
                }
                else
                {
                    resourceId = ResourceService.GetResourceIdForDisplayModelFileName(filePath, this.DisplayModelRepositoryPath);
                    displayModelName = new FileInfo(filePath).Name;
                }
            }
            else if (DisplayModel != null)
            {
                // For an existing model, the name shown in the progress message comes from its
                // file name, or failing that from its resource id.
                if (!string.IsNullOrEmpty(DisplayModel.FileName))
                {
                    displayModelName = new FileInfo(DisplayModel.FileName).Name;
                }
                else
                {
                    if (!string.IsNullOrEmpty(DisplayModel.ResourceId))
                    {
                        displayModelName = new FileInfo(DisplayModel.ResourceId).Name;
                    }
                }
            }
            IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            if (ReferenceEquals(null, graphicsGenerator))
            {
                throw new InvalidOperationException("Graphics generator is not registered.");
            }

            IDisplayModelRepository repository = graphicsGenerator.DisplayModelRepository;

            // The cache may already hold the model built by the calling handler. It is rebuilt
            // here only if empty.
            if (this.synchronizedDisplayModel == null)
            {
                SynchronizeDisplayModel(false);
            }

            bool result = true;

            ProgressIndicator indicator = new ProgressIndicator();
            indicator.ShowCancel = false;
            Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = null;

            try
            {
                indicator.Start(GUIResources.SaveDisplayModelProgressIndicatorTitle,
                    string.Format(GUIResources.SaveDisplayModelProgressIndicatorMessage, displayModelName), 0);

                // we should lock the document while saving DM to avoid ACIS issues with the Sync commands
                Autodesk.AutoCAD.ApplicationServices.Document currentDocument =
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // Saving requires an active drawing that is not disposed. The repository calls run
                // while that document is locked.
                if (((null != currentDocument) && (!currentDocument.IsDisposed)))
                {
                    using (docLock = currentDocument.LockDocument(
                        Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        // A new model is saved under the chosen resource id. An existing model is
                        // saved in place when the synchronized copy has a resource id. Otherwise
                        // it is saved under the current model's resource id.
                        if (newDisplayModel)
                        {
                            // Save a new displaymodel or named copy.
                            repository.SaveAs(this.synchronizedDisplayModel, resourceId, true, true);
                        }
                        else
                        {
                            if (this.synchronizedDisplayModel.ResourceId != null)
                            {
                                repository.Save(this.synchronizedDisplayModel);
                            }
                            else
                            {
                                repository.SaveAs(this.synchronizedDisplayModel, this.DisplayModel.ResourceId, true, false);
                            }
                        }

                    }
                }
                else
                {
                    MessageBox.Show(GUIResources.ErrorSavingDisplayModelRequiresAnOpenDrawing,
                        GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);

                    this.synchronizedDisplayModel = null;
                    result = false;
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception acEx)
            {
                // docLock stays null when LockDocument itself throws. In that case the lock
                // failure message is shown instead of the exception text.
                string msg = docLock == null ? GUIResources.ExceptionDocumentLockUnlockFailed : acEx.Message;
                MessageBox.Show(msg, GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);

                logger.Warn(acEx.Message);
                this.synchronizedDisplayModel = null;
                result = false;
            }
            catch (DisplayModelException ex)
            {
                // Repository errors show a generic save failure. The details are only written to
                // the log.
                MessageBox.Show(GUIResources.errorSaveDisplayModelFileFail, GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                logger.Warn(ex.Message);
                this.synchronizedDisplayModel = null;
                result = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(GUIResources.errorSaveDisplayModelFileFail, GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);

                logger.Warn(ex.GetType() + ":" + ex.Message);
                this.synchronizedDisplayModel = null;
                result = false;
            }
            finally
            {
                // The progress indicator is ended whether the save succeeded or threw.
                if (indicator != null)
                {
                    indicator.End();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when the caller may continue. If nothing is modified, no prompt appears.
        /// Yes validates and saves, asking for a path when the model has no resource id, and
        /// returns false if either step fails. No discards the changes. Cancel returns false.
        /// </summary>
        private bool AskSaveFirst()
        {
            bool modelModified = DisplayModelModified || treeViewData.TreeViewDataModified
                || this.treeViewData.LayerSource.LayerPropertyModified;
            if (DisplayModel != null)
            {
                if (modelModified)
                {
                    MessageBoxResult result = MessageBox.Show(GUIResources.SaveChangedDMFilePrompt,
                    GUIResources.DisplayModelTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (result == MessageBoxResult.Yes)
                    {
                        string reason = string.Empty;
                        if (this.synchronizedDisplayModel == null)
                        {
                            SynchronizeDisplayModel(false);
                        }

                        if (!CheckCanSave(synchronizedDisplayModel, ref reason))
                        {
                            synchronizedDisplayModel = null;
                            MessageBox.Show(string.Format(GUIResources.errorCannotSaveDisplayModel, reason),
                                GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }

                        if (!SaveCurrentDisplayModel(string.IsNullOrEmpty(DisplayModel.ResourceId)))
                        {
                            synchronizedDisplayModel = null;
                            return false;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects every rule violation as a numbered line in reason. Example: a model with no
        /// maps and an empty name yields "(1) ..." and "(2) ...". The rules are: at least one map,
        /// a layer in every map, a name that is not blank, and a trimmed name of at most 100
        /// characters.
        /// </summary>
        private bool CheckCanSave([NotNull] IDisplayModel model, ref string reason)
        {

            StringBuilder sbReason = new StringBuilder();
            bool canSave = true;
            int errorCount = 0;
            if (model.Maps.Count == 0)
            {
                errorCount++;
                sbReason.AppendLine(string.Format("({0}) {1}", errorCount, GUIResources.errorDisplayModelContainsNoMap));
                canSave = false;
            }

            foreach (IDisplayModelMap map in model.Maps)
            {
                if (map.Layers.Count == 0)
                {
                    errorCount++;
                    sbReason.AppendLine(string.Format("({0}) {1}", errorCount,
                        string.Format(GUIResources.errorDisplayModelMapContainsNoLayer, map.Definition.Name)));
                    canSave = false;
                }
            }

            if (string.IsNullOrEmpty(model.NodeName) || string.IsNullOrEmpty(model.NodeName.Trim()))
            {
                errorCount++;
                sbReason.AppendLine(string.Format("({0}) {1}", errorCount, GUIResources.errorDisplayModelNameEmpty));
                canSave = false;
            }

            // A blank name has already failed above, so the blank check and the length check never
            // both report.
            if (!String.IsNullOrEmpty(model.NodeName) && model.NodeName.Trim().Length > 100)
            {
                errorCount++;
                sbReason.AppendLine(string.Format("({0}) {1}", errorCount, GUIResources.errorDisplayModelNameTooLong));
                canSave = false;
            }

            reason = sbReason.ToString();
            return canSave;
        }

        /// <summary>
        /// Loads a model from the repository by resource id while the editing controls are disabled
        /// and progress is shown. On any exception, it shows an error and restores the previous
        /// model as DisplayModel. The controls are always re-enabled in the finally block.
        /// </summary>
        private void LoadDisplayModel(string resourceId)
        {
            IDisplayModel displayModel = null;
            TextInfo.Text = String.Format(GUIResources.LoadDisplayModelTip, resourceId);
            TextInfo.Visibility = System.Windows.Visibility.Visible;
            ProgressInfo.Visibility = System.Windows.Visibility.Visible;
            ProgressInfo.IsIndeterminate = true;
            FreezeUI();
            ProgressIndicator indicator = null;

            IDisplayModel oldModel = DisplayModel;
            try
            {
                indicator = new ProgressIndicator();
                indicator.ShowCancel = false;
                indicator.Start(GUIResources.DisplayModelTitle,
                    GUIResources.DisplayModelLoadProgressIndicatorMessage, 1);

                IGraphicsGenerator graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
                if (ReferenceEquals(null, graphicsGenerator))
                {
                    throw new InvalidOperationException("Graphics generator is not registered.");
                }

                IDisplayModelRepository repository = graphicsGenerator.DisplayModelRepository;
                displayModel = repository.Load(resourceId);
                UpdateUI(displayModel, oldModel);
            }
            catch (DisplayModelException ex)
            {
                MessageBox.Show(GUIResources.ErrorOpenDisplayModelFail, GUIResources.DisplayModelTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error);

                logger.Warn(ex.Message);
                // UpdateUI assigns DisplayModel before its other steps, so a failure inside it
                // could leave the new model assigned. This line puts the previous one back.
                DisplayModel = oldModel;
            }
            catch (Exception ex)
            {
                MessageBox.Show(GUIResources.ErrorOpenDisplayModelFail, GUIResources.DisplayModelTitle,
                    MessageBoxButton.OK, MessageBoxImage.Error);

                logger.Warn(ex.GetType() + ":" + ex.Message);
                DisplayModel = oldModel;
            }
            finally
            {
                if (indicator != null)
                {
                    indicator.End();
                }

                UnFreezeUI();
                ProgressInfo.Visibility = System.Windows.Visibility.Collapsed;
                TextInfo.Visibility = System.Windows.Visibility.Collapsed;
                ProgressInfo.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Starts in the last used directory and persists the chosen directory. The file path is
        /// then converted to a resource id relative to the repository before loading.
        /// </summary>
        private void OpenDisplayModel()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.InitialDirectory = lastOpenedRepository;
            dialog.Filter = Constants.DMFileFilter;
            dialog.Title = GUIResources.OpenDMFileDialogTitle;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                lastOpenedRepository = Path.GetDirectoryName(dialog.FileName);
                ISettings settings = application.Services.GetService<ISettings>();
                if (ReferenceEquals(null, settings))
                {
                    throw new InvalidOperationException("ISettings service must be registered.");
                }
                settings.WriteLastOpenedRepositoryPath(lastOpenedRepository);
                string resourceId = ResourceService.GetResourceIdForDisplayModelFileName
                    (dialog.FileName, this.DisplayModelRepositoryPath);

                LoadDisplayModel(resourceId);
            }
        }

        /// <summary>
        /// Returns false without doing anything when there is no workspace. Otherwise it builds the
        /// default model on a BackgroundWorker. This thread keeps pumping messages with DoEvents
        /// until the worker finishes, so the method returns only after creation, while the window
        /// still repaints.
        /// </summary>
        private bool OpenDefaultDisplayModel(ref IDisplayModel model)
        {
            bool result = false;
            if (application.Workspace != null)
            {
                BackgroundWorker worker = new BackgroundWorker();
                IDisplayModel defaultDisplayModel = null;

                TextInfo.Text = GUIResources.CreateDefaultDisplayModelTip;
                TextInfo.Visibility = System.Windows.Visibility.Visible;
                ProgressInfo.Visibility = System.Windows.Visibility.Visible;
                ProgressInfo.IsIndeterminate = true;
                FreezeUI();

                // The worker reports success through the captured result variable. An exception
                // leaves result false and shows the error box from inside the worker.
                worker.DoWork += (sender, e) =>
                    {
                        try
                        {
                            defaultDisplayModel = DefaultDisplayModelCreator.Create(this.Settings, application.Workspace);
                            result = true;
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(GUIResources.ErrorOpenDisplayModelFail, GUIResources.DisplayModelTitle,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                            logger.Warn(exc.GetType() + ":" + exc.Message);
                        }
                    };

                // The completion handler re-enables the controls and hides the progress display
                // whether or not creation succeeded.
                worker.RunWorkerCompleted += (sender, e) =>
                    {
                        UnFreezeUI();
                        ProgressInfo.Visibility = System.Windows.Visibility.Collapsed;
                        TextInfo.Visibility = System.Windows.Visibility.Collapsed;
                        ProgressInfo.IsIndeterminate = false;
                    };

                worker.RunWorkerAsync();
                while (worker.IsBusy)
                {
                    Autodesk.Map.IM.Forms.WpfControls.Extensions.DoEvents(this);
                }

                // model is assigned only on success, so the caller's variable stays unchanged
                // after a failure.
                if (result)
                {
                    model = defaultDisplayModel;
                }
            }

            return result;
        }

        /// <summary>
        /// True as soon as one workspace document's connection is job-enabled. A null workspace or
        /// no such document gives false.
        /// </summary>
        private bool CheckForJobEnabledDocumentsInWorkspace(Workspace workspace)
        {
            if (workspace != null)
            {
                foreach (Document document in workspace.Documents)
                {
                    if (document.TBConnection.IsJobEnabled)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Repeats the save dialog until the user cancels, which returns null, or picks a file that
        /// either does not exist yet or is writeable. Choosing a write-protected file shows a
        /// message and reopens the dialog with the original settings.
        /// </summary>
        private string SelectFilePath(string initialDirectory, string initialFileName, string title, string filter)
        {
            string result = null;
            bool valid = false;
            SaveFileDialog dialog = new SaveFileDialog();
            while (!valid)
            {
                dialog.InitialDirectory = initialDirectory;
                dialog.FileName = initialFileName;
                dialog.Title = title;
                dialog.Filter = filter;
                dialog.OverwritePrompt = true;
                dialog.AddExtension = true;
                dialog.CheckPathExists = true;
                dialog.RestoreDirectory = true;
                bool? dialogResult = dialog.ShowDialog();
                if (dialogResult == true)
                {
                    FileInfo fileInfo = new FileInfo(dialog.FileName);
                    if (!fileInfo.Exists || fileInfo.IsWriteable())
                    {
                        result = dialog.FileName;
                        valid = true;
                    }
                    else
                    {
                        MessageBox.Show(GUIResources.errorFileWriteProtected, GUIResources.DisplayModelTitle,
                            MessageBoxButton.OK, MessageBoxImage.None);
                    }
                }
                else
                {
                    valid = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Keyboard focus decides which selection is removed. With focus in either tree, the
        /// selected nodes are removed. With focus in the properties list, the tree layer nodes
        /// whose layers back the selected rows are removed. With focus elsewhere, nothing happens.
        /// After a Yes to the confirmation, maps are removed with their layers and layers alone.
        /// </summary>
        private void RemoveSelectedItems()
        {
            INodeSelected[] selectedNodes = null;
            if (AlphabeticalOrderTreeView.IsKeyboardFocusWithin || DrawOrderTreeView.IsKeyboardFocusWithin)
            {
                selectedNodes = treeViewData.SelectedNodes.ToArray();
            }
            else if (LayerPropertiesListView.IsKeyboardFocusWithin)
            {
                var layers = LayerPropertiesListView.SelectedItems.Cast<LayerPropertyItem>().Select(
                    layerPropertyItem => layerPropertyItem.Layer);

                var layerNodes = treeViewData.Layers.Where(layerNode => layers.Contains(layerNode.Layer));
                selectedNodes = layerNodes.ToArray();
            }

            if (selectedNodes == null || selectedNodes.Count() == 0)
            {
                return;
            }

            MessageBoxResult result = MessageBoxResult.None;
            // The confirmation names the single layer or map. With several items, it shows their
            // count instead.
            if (selectedNodes.Count() == 1)
            {
                if (selectedNodes[0] is LayerNodeData)
                {
                    result = MessageBox.Show(string.Format(GUIResources.RemoveLayerConfirmation,
                        (selectedNodes[0] as LayerNodeData).LayerName), GUIResources.RemoveLayerCaption,
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                }
                else if (selectedNodes[0] is MapNodeData)
                {
                    result = MessageBox.Show(string.Format(GUIResources.RemoveMapConfirmation,
                        (selectedNodes[0] as MapNodeData).MapName), GUIResources.RemoveMapCaption,
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                result = MessageBox.Show(string.Format(GUIResources.RemoveItemsConfirmation,
                    selectedNodes.Count()), GUIResources.RemoveItemsCaption,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            }

            if (result == MessageBoxResult.Yes)
            {
                foreach (INodeSelected selectedNode in selectedNodes)
                {
                    if (selectedNode is MapNodeData)
                    {
                        treeViewData.RemoveMapWithLayers(selectedNode as MapNodeData);
                    }
                    else if (selectedNode is LayerNodeData)
                    {
                        treeViewData.RemoveLayer(selectedNode as LayerNodeData);
                    }
                }
            }
        }

        /// <summary>
        /// Shows model in the dialog. The name is set without marking a change. oldModel is pushed
        /// to the recent list if it has a resource id, the recent menu is rebuilt, both trees are
        /// bound to the new model and the current tab is re-activated. The modified flags and the
        /// cache are cleared last, so the loading steps do not count as edits.
        /// </summary>
        private void UpdateUI([NotNull]IDisplayModel model, [CanBeNull] IDisplayModel oldModel)
        {
            DisplayModel = model;
            DisplayModelName = this.DisplayModel.Definition.Name;

            if (oldModel != null && !string.IsNullOrEmpty(oldModel.ResourceId))
            {
                ISettings settings = application.Services.GetService<ISettings>();
                if (ReferenceEquals(null, settings))
                {
                    throw new InvalidOperationException("ISettings service must be registered.");
                }
                // The push happens before UpdateOpenRecentMenu runs, so the menu already includes
                // the model just replaced.
                settings.PushLastUsedDisplayModel(oldModel.ResourceId, oldModel.NodeName);
            }

            // Update open recent menu item.
            UpdateOpenRecentMenu();
            
            this.AlphabeticalOrderTreeView.ModelData = DisplayModel;
            this.DrawOrderTreeView.ModelData = DisplayModel;
            // Falls back to the first tab when none is selected, for example on first display.
            TabItem tabItem = (ViewTabControl.SelectedItem ??
                ViewTabControl.Items[0]) as TabItem;
            ActivateTab(tabItem);
            // everything has just been loaded , set these properties to false.
            DisplayModelModified = false;
            synchronizedDisplayModel = null;
            treeViewData.LayerSource.LayerPropertyModified = false;
        }

        /// <summary>
        /// Rebuilds the recent menu from the settings dictionary in its enumeration order. Entries
        /// with an empty resource id are skipped and not counted, and at most five items are added.
        /// Each header is numbered with an access key, such as "_1. name". A missing name falls
        /// back to the resource id, and the id is kept in Tag and ToolTip for OpenRecentExecuted.
        /// </summary>
        private void UpdateOpenRecentMenu()
        {
            OpenRecentMenu.Items.Clear();

            ISettings settings = application.Services.GetService<ISettings>();
            if (ReferenceEquals(null, settings))
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            IDictionary<string, string> resourceIdsAndNames = settings.LastUsedDisplayModelDictionary;
            int index = 0;                    

            foreach (var pair in resourceIdsAndNames)
            {
                var resourceId = pair.Key;
                var name = pair.Value;

                if (index >= 5)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(resourceId))
                {
                    index++;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = resourceId;
                    }

                    MenuItem menu = new MenuItem();
                    menu.Tag = resourceId;
                    menu.Header = string.Format("_{0}. {1}", index, name);
                    menu.Style = OpenRecentMenu.Style;
                    menu.Command = OpenRecentCommand;
                    menu.ToolTip = resourceId;
                    OpenRecentMenu.Items.Add(menu);
                }
            }
        }

        /// <summary>
        /// Groups the given layers by their map, then asks each map to move its group in one call.
        /// A null collection throws, and an empty one returns at once.
        /// </summary>
        private void ChangeLayersOrder(ICollection<IDisplayModelMapLayer> layers, bool moveUp)
        {
            if (layers == null)
            {
                throw new ArgumentNullException("layers", "The argument 'layers' cannot be null reference");
            }

            if (layers.Count == 0)
            {
                return;
            }

            Dictionary<IDisplayModelMap, List<IDisplayModelMapLayer>> layerGroups
                = new Dictionary<IDisplayModelMap, List<IDisplayModelMapLayer>>();
            foreach (IDisplayModelMapLayer layer in layers)
            {
                IDisplayModelMap map = layer.DisplayModelMap;
                if (layerGroups.ContainsKey(map))
                {
                    layerGroups[map].Add(layer);
                }
                else
                {
                    List<IDisplayModelMapLayer> layerList = new List<IDisplayModelMapLayer>();
                    layerList.Add(layer);
                    layerGroups.Add(map, layerList);
                }
            }

            foreach (var item in layerGroups)
            {
                item.Key.MoveMultipleLayers(item.Value, moveUp);
            }
        }

        /// <summary>
        /// Replaces the clipboard contents with saved copies of the selected nodes. A map copy
        /// drops its own layer list and is refilled from the tree layers attached to that map node,
        /// in the order they appear in Layers. Both maps and layers are saved with their resource
        /// ids.
        /// </summary>
        private void CopyItemsToInternalClipboard(IList<INodeSelected> selectedNodes)
        {
            displayModelClipboard.Clear();
            foreach (var selectedNode in selectedNodes.ToArray())
            {
                if (selectedNode is MapNodeData)
                {
                    MapNodeData mapNodeData = selectedNode as MapNodeData;
                    IDisplayModelMap copiedMap = mapNodeData.SaveToNewDisplayModelMap(); //keep resourceId.
                    copiedMap.RemoveAllLayers();
                    foreach (LayerNodeData layer in treeViewData.Layers)
                    {
                        if (ReferenceEquals(layer.MapNode, mapNodeData))
                        {
                            copiedMap.AddLayer(layer.SaveToNewDisplayModelMapLayer(true));
                        }
                    }
                    displayModelClipboard.Add(copiedMap);
                }
                else if (selectedNode is LayerNodeData)
                {
                    LayerNodeData layerNodeData = selectedNode as LayerNodeData;
                    IDisplayModelMapLayer copiedLayer = layerNodeData.SaveToNewDisplayModelMapLayer(true); //keep resourceId.
                    displayModelClipboard.Add(copiedLayer);
                }
            }
        }

        /// <summary>
        /// Registers the display model's document user data with the document manager. When
        /// requested, it also refreshes layer synchronization info. It throws if the manager
        /// service is missing.
        /// </summary>
        private void AddDocumentsUserData(IDisplayModel displayModel, bool alsoUpdateLayerSyncInfo)
        {
            IDocumentManager documentManager = application.Services.GetService<IDocumentManager>();
            if (ReferenceEquals(null, documentManager))
            {
                throw new InvalidOperationException("Document manager is not registered.");
            }

            documentManager.AddDocumentsUserData(displayModel);

            if (alsoUpdateLayerSyncInfo)
            {
                documentManager.UpdateLayerSynchronizationInfo(displayModel);
            }
        }

        /// <summary>
        /// True when only layers are selected and some map with a selection has room to move. For
        /// up, an unselected layer must come before the last selected one; for down, one must come
        /// after the first selected one. Example: layers A, B, C with B and C selected. Up is
        /// allowed because A is unselected, but down is not because only C follows B and it is
        /// selected.
        /// </summary>
        private bool CanLayersMoveUpOrDown(bool moveUp)
        {
            bool onlyLayersSelected = treeViewData.SelectedNodes.All(node => node is LayerNodeData);
            if (treeViewData.SelectedNodes.Count > 0 && onlyLayersSelected)
            {
                foreach (var map in treeViewData.Maps)
                {
                    bool hasAnyLayerSelected = map.ChildNodes.Any(
                        layer => layer.IsSelectedState);
                    if (hasAnyLayerSelected)
                    {
                        if (moveUp)
                        {
                            INodeSelected lastSelectedLayer = map.ChildNodes.Last(
                                layer => layer.IsSelectedState);
                            int indexofLastLayer = map.ChildNodes.IndexOf(lastSelectedLayer);

                            for (int i = 0; i < indexofLastLayer; i++)
                            {
                                if (!map.ChildNodes[i].IsSelectedState)
                                {
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            INodeSelected firstSelectedLayer = map.ChildNodes.First(
                                layer => layer.IsSelectedState);
                            int indexofFirstLayer = map.ChildNodes.IndexOf(firstSelectedLayer);

                            for (int i = indexofFirstLayer + 1; i < map.ChildNodes.Count; i++)
                            {
                                if (!map.ChildNodes[i].IsSelectedState)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Identifies the selected tab, or the first tab when none is selected, by comparing it
        /// with the two known tab items.
        /// </summary>
        private TabView ActiveTab
        {
            get
            {
                TabItem tabItem = (TabItem)(ViewTabControl.SelectedItem ??
                   ViewTabControl.Items[0]);
                if (tabItem.Equals(this.AlphabeticalViewTabItem))
                {
                    return TabView.AlphabeticalView;
                }
                else if (tabItem.Equals(this.DrawOrderTabItem))
                {
                    return TabView.DrawOrderView;
                }

                return TabView.NotSupported;
            }
        }

        /// <summary>
        /// True while keyboard focus is anywhere inside the view tab control, including the tree
        /// views on its tabs.
        /// </summary>
        private bool ViewTabHasFocus
        {
            get
            {
                return ViewTabControl.IsKeyboardFocusWithin;
            }
        }
    }
}
