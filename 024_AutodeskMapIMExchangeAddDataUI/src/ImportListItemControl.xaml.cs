/*
 * Backs one row of the add-data task list. It reads the row's AddDataTaskItemContext from
 * DataContext and shows or hides the filter and coordinate-system controls according to the
 * dialog's VisableControls setting. Context-menu clicks go to the remove, duplicate,
 * coordinate-system and filter actions. The filter action builds an ExpressionEditorContext once
 * per load and seeds each extended class from the row's FilteredClasses. It then opens either a
 * multi-class search dialog or a single expression editor and writes the accepted expressions back
 * to the row, converting coordinates around the single editor; on unload the cached context is
 * disposed on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using Autodesk.Map.IM.Forms;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM.Collections;
using Autodesk.Map.IM.Exchange.AddData;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Gis.UI.ExpressionEditor;
using ManagedInternal;
using System.Threading;
using UserControl = System.Windows.Controls.UserControl;
using ListView = System.Windows.Forms.ListView;
using ListViewItem = System.Windows.Forms.ListViewItem;
using Control = System.Windows.Forms.Control;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public partial class ImportListItemControl : UserControl
    {
        /// <summary>
        /// Built lazily on the first filter request and kept until the control unloads, so
        /// reopening the filter dialog reuses the same extended classes instead of rebuilding them
        /// from the source.
        /// </summary>
        private Context.ExpressionEditorContext _expEditorContext;
        ///the constructor of ImportListItemControl
        public ImportListItemControl()
        {
            InitializeComponent();
            // Menu item enablement is read from the row's context each time the menu opens rather
            // than once at load.
            ContextMenuOpening += ImportListItemControl_ContextMenuOpening;
            Unloaded += ImportListItemControl_Unloaded;
        }
        //clean up the non-disposed objects on a background thread
        private void ImportListItemControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_expEditorContext != null)
            {
                // Disposal runs on a pool thread so unloading does not block the UI; the context
                // is handed over and cleared, so the next filter request builds a new one.
                ThreadPool.QueueUserWorkItem(CleanUp, _expEditorContext);
                _expEditorContext = null;
            }
        }

        //dispose the non-disposed objects
        private void CleanUp(object stateInfo)
        {
            // The state object is the context queued by the unload handler; each extended class is
            // disposed before the context that holds them.
            var expEditorContext = (Context.ExpressionEditorContext)stateInfo;
            foreach (var extendedClass in expEditorContext.ExtendedFdoClasses)
            {
                extendedClass.Dispose();
            }
            expEditorContext.Dispose();
        }

        ///updates the context menu
        private void ImportListItemControl_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            var dataContextValue = DataContext as Context.AddDataTaskItemContext;
            // Rows without a task context or without a source leave the menu items as they were.
            if (dataContextValue == null) return;
            if (dataContextValue.Source == null) return;
            // Duplicate needs both an available plug-in and a duplicatable source, Remove needs
            // only the plug-in, and Filter needs the row to have classes.
            miDuplicate.IsEnabled = dataContextValue.Plugin.IsAvailable && dataContextValue.Source.IsDuplicatable;
            miRemove.IsEnabled = dataContextValue.Plugin.IsAvailable;
            miFilterSource.IsEnabled = dataContextValue.HasClasses;
        }

        /// remove the item in the task list
        public static void RemoveItem(Context.AddDataTaskItemContext context)
        {
            // A null context is ignored; otherwise the task is removed through the current
            // dialog's shared AddDataContext.
            if (context != null)
                AddDataDialog.CurrentInstance.AddDataContext.RemoveTaskItem(context, false);
        }

        /// set the coordinate system on the addDataItem
        public static void SetCSonItem(Context.AddDataTaskItemContext context)
        {
            // The coordinate-system dialog works on the source itself, so a row without a source
            // does nothing.
            if (context != null && context.Source != null)
                CSOverridingDialog.ShowDialog(context.Source);
        }

        /// set the filter on the addDataItem
        public void SetFilteronItem(Context.AddDataTaskItemContext context)
        {
            if (context == null)
                return;
            // Declared outside the try so the outer finally can dispose whichever dialog was
            // created, whether the user accepts, cancels or an exception is thrown.
            Form dialog = null;
            try
            {
                string filteredExpression;
                ExpressionEditorUI expressionEditorUiObj = null;
               
                // The progress indicator covers only building the context and dialog; the inner
                // finally ends and disposes it before the modal dialog appears, even if
                // construction throws.
                var progress = new ProgressIndicator();
                progress.Start(Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.Loading,
                                Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.CreatingNewSources, 1);
                progress.Message = string.Empty;
                try
                {
                    if (_expEditorContext == null)
                    {
                        // Built from the row's source on the first request; later requests on this
                        // control reuse it until unload.
                        _expEditorContext = new Context.ExpressionEditorContext(context.Source, null);
                        // The context expects a Boolean result and accepts an empty expression, so
                        // the dialog yields either a query filter or nothing; the options button
                        // is hidden.
                        _expEditorContext.UIOptions |= OptionsInterfaceType.HideOptionsButton;
                        _expEditorContext.Purpose = ExpressionBuilderPurpose.QueryData;
                        _expEditorContext.AllowEmptyExpressionResult = true;
                        _expEditorContext.ExpectedResultType = ExpectedResultType.Boolean;
                    }

                    // Every class is reset from the row's stored filters on each opening, so edits
                    // left on the cached context by a cancelled dialog are discarded; classes with
                    // no stored filter get an empty string.
                    foreach (var extendedClass in _expEditorContext.ExtendedFdoClasses)
                    {
                        if (context.FilteredClasses.TryGetValue(extendedClass.FdoClass.Name, out filteredExpression))
                        {
                            extendedClass.FilterValue = filteredExpression;
                        }
                        else
                        {
                            extendedClass.FilterValue = string.Empty;
                        }
                    }
                    // With two or more classes the multi-class search dialog is used and
                    // customised; with one class, or none, the single expression editor is used
                    // and kept in expressionEditorUiObj, which later code uses to tell the two
                    // cases apart.
                    if (_expEditorContext.ExtendedFdoClasses.Count > 1)
                    {
                        dialog = new SearchMultipleLayersUI(_expEditorContext);
                        CustomizeFilterDialog(dialog as SearchMultipleLayersUI, context.Source);
                    }
                    else
                    {
                        expressionEditorUiObj = new ExpressionEditorUI(_expEditorContext);
                        dialog = expressionEditorUiObj;
                       
                    }

                }
                finally
                {
                    progress.End();
                    progress.Dispose();
                }

                // The target's coordinate-system code and the active source's coordinate-system
                // description stay empty when the plug-in manager or either side is missing, which
                // turns conversion off.
                string targetCsCode = "";
                {
                    string sourceCsName = "";
                    if (PluginManager.Instance != null)
                    {
                        if (PluginManager.Instance.ActiveTarget != null)
                        {
                            targetCsCode = PluginManager.Instance.ActiveTarget.CoordinateSystemCode;

                        }
                        if (PluginManager.Instance.ActiveSource != null)
                        {
                            sourceCsName = PluginManager.Instance.ActiveSource.CoordinateSystemDescription;

                        }
                    }
                    // Conversion is needed only when both strings are non-blank and differ; for
                    // example an empty target code gives false and expressions pass through
                    // unchanged.
                    bool IsNeedTransform = !(string.IsNullOrWhiteSpace(targetCsCode) || string.IsNullOrWhiteSpace(sourceCsName) ||
                                    targetCsCode.Equals(sourceCsName));
                    // Only the single editor gets its starting expression set here; the
                    // multi-class dialog works on the context's FilterValue entries. The single
                    // editor is built only for at most one class, so this loop sets the expression
                    // at most once.
                    if (expressionEditorUiObj!=null)
                    {
                        foreach (var extendedClass in _expEditorContext.ExtendedFdoClasses)
                        {
                            if (!string.IsNullOrWhiteSpace(extendedClass.FilterValue))
                            {
                                if (IsNeedTransform)
                                {
                                    // The stored expression is passed with the source system first
                                    // and the target code second, so the editor shows it converted
                                    // to the target system.
                                    expressionEditorUiObj.ExpressionValue = Autodesk.Map.IM.Exchange.AddData.Utils.CoordSysUtil.TransformExpression(extendedClass.FilterValue, sourceCsName, targetCsCode);
                                }
                                else
                                {
                                    expressionEditorUiObj.ExpressionValue = extendedClass.FilterValue;
                                }

                            }
                        }
                    }
                    // The dialog is parented to this control's WPF window through Wpf32Window. Any
                    // result other than OK leaves the row's stored filters untouched, and the
                    // outer finally still disposes the dialog.
                    if (dialog.ShowDialog(new UI.Context.Wpf32Window(Window.GetWindow(this))) != DialogResult.OK)
                    {
                        return;
                    }
                    {
                        string currentExpValue = "";
                        bool isUserChanged = false;
                        // isUserChanged becomes true exactly when the single editor was used; it
                        // then makes currentExpValue the value stored for each class instead of
                        // that class's own FilterValue.
                        if (expressionEditorUiObj != null)
                        {
                            currentExpValue = expressionEditorUiObj.ExpressionValue;
                            isUserChanged = true;
                        }

                        // The single editor's expression is shown in target coordinates, so it is
                        // transformed back to the source system before being stored.
                        if (IsNeedTransform && isUserChanged)
                        {
                            // With the single editor there is at most one class, so a non-blank
                            // editor expression is converted back once and assigned to that class.
                            foreach (var extendedClass in _expEditorContext.ExtendedFdoClasses)
                            {
                                if (!string.IsNullOrWhiteSpace(extendedClass.FilterValue) && !isUserChanged)
                                {
                                    extendedClass.FilterValue = Autodesk.Map.IM.Exchange.AddData.Utils.CoordSysUtil.TransformExpression(extendedClass.FilterValue, targetCsCode, sourceCsName);                                 
                                }
                                else if (!string.IsNullOrWhiteSpace(currentExpValue))
                                {
                                    currentExpValue = Autodesk.Map.IM.Exchange.AddData.Utils.CoordSysUtil.TransformExpression(currentExpValue, targetCsCode, sourceCsName);
                                    extendedClass.FilterValue = currentExpValue;
                                }
                            }
                        }
                        // The stored map is rebuilt from scratch, so classes no longer in the
                        // context lose their entries. From the multi-class dialog each class
                        // stores its own FilterValue, and a null or empty one falls to the else
                        // branch and stores an empty string; from the single editor each class
                        // stores currentExpValue.
                        context.FilteredClasses.Clear();
                        foreach (var extendedClass in _expEditorContext.ExtendedFdoClasses)
                        {
                            if (!string.IsNullOrEmpty(extendedClass.FilterValue) && !isUserChanged)
                            {
                                context.FilteredClasses.Put(extendedClass.FdoClass.Name, extendedClass.FilterValue);
                            }
                            else
                            {
                                context.FilteredClasses.Put(extendedClass.FdoClass.Name, currentExpValue);
                            }
                        }
                        // Listeners are notified first, then the row's filter description is
                        // refreshed from the new map.
                        context.FireFilteredClassesChanged();
                        context.RefreshFilterDescription();
                    }
                }
            }
            catch(System.Exception e)
            {
                // Failures are reported through the error stack instead of propagating out of the
                // menu click; exceptions with a blank message are dropped silently.
                if (e != null && !string.IsNullOrWhiteSpace(e.Message))
                {
                    ManagedInternal.ErrorStackWrapper.ErrorStack.Push(e.Message);
                }
            }
            finally
            {
                // Only the dialog is disposed here; the expression context stays cached for the
                // next filter request.
                if (dialog != null) dialog.Dispose();
            }

        }

        private void MouseEnter_Handler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hover state is stored on the task context rather than on the control; a row without
            // a task context ignores the mouse.
            var dataContextValue = DataContext as Context.AddDataTaskItemContext;
            if (dataContextValue == null)
                return;
            dataContextValue.IsHovered = true;
        }

        private void MouseLeave_Handler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var dataContextValue = DataContext as Context.AddDataTaskItemContext;
            if (dataContextValue == null)
                return;
            dataContextValue.IsHovered = false;
        }

        /// do the context menu item adjustments on loaded event
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var dataContextValue = DataContext as Context.AddDataTaskItemContext;
            // Each visibility setting maps to a fixed pair of panel states. OptionsButton hides
            // both panels but keeps their layout space, while None collapses them; any other value
            // leaves the panels as they were.
            var addInDialogButtonsToShow = AddDataDialog.CurrentInstance.VisableControls;
            if (addInDialogButtonsToShow == Utils.ControlVisibilities.None)
            {
                filterPanel.Visibility = Visibility.Collapsed;
                CSPanel.Visibility = Visibility.Collapsed;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.FilterButton)
            {
                filterPanel.Visibility = Visibility.Visible;
                CSPanel.Visibility = Visibility.Collapsed;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.CoordinateSystemButton)
            {
                filterPanel.Visibility = Visibility.Collapsed;
                CSPanel.Visibility = Visibility.Visible;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.OptionsButton)
            {
                filterPanel.Visibility = Visibility.Hidden;
                CSPanel.Visibility = Visibility.Hidden;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.All)
            {
                filterPanel.Visibility = Visibility.Visible;
                CSPanel.Visibility = Visibility.Visible;
            }
        }

        //customize the expression builder
        private static void CustomizeFilterDialog(Autodesk.Gis.UI.ExpressionEditor.SearchMultipleLayersUI dlg, IAddDataSource source)
        {
            System.Diagnostics.Debug.Assert(source != null);
            var fdoList = source.GetSchemaList();
            System.Diagnostics.Debug.Assert(fdoList != null);
            // Look into all Controls and pull out the first ListView.
            ListView listView = FindListView(dlg.Controls);

            if (listView != null)
            {
                foreach (ColumnHeader header in listView.Columns)
                {
                    // Only the first column whose header matches the layers caption, compared
                    // case-insensitively, is renamed to the feature-classes caption.
                    if (string.Compare(header.Text, Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.LayersColumn,true) ==0)
                    {
                        header.Text = Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.FeatureClassesColumn;
                        break;
                    }
                }
                //build grouping
                listView.Groups.Clear();

                // Groups are keyed by feature-schema name, so classes from the same schema share
                // one group; items whose tag is not an ExtendedFdoClass carrying a FeatureSchema
                // get no group.
                Hashtable hashtable = new Hashtable();
                foreach (ListViewItem item in listView.Items)
                {
                    ExtendedFdoClass fdoClass = item.Tag as ExtendedFdoClass;
                    if ((fdoClass != null) && (fdoClass.Tag is OSGeo.FDO.Schema.FeatureSchema))
                    {
                        OSGeo.FDO.Schema.FeatureSchema schema = fdoClass.Tag as OSGeo.FDO.Schema.FeatureSchema;
                        if (!hashtable.Contains(schema.Name))
                        {
                            hashtable.Add(schema.Name, new ListViewGroup(schema.Name));
                        }
                    }
                }

                ListViewGroup[] groups = new ListViewGroup[hashtable.Count];
                hashtable.Values.CopyTo(groups, 0);
                // Groups are ordered by header text following the list view's own sort order
                // before being added.
                Array.Sort(groups, new ListViewGroupSorter(listView.Sorting));
                listView.Groups.AddRange(groups);

                // Assign the groups.
                foreach (ListViewItem item in listView.Items)
                {
                    // Second pass: each qualifying item is placed in the group created for its
                    // schema name in the first pass.
                    ExtendedFdoClass fdoClass = item.Tag as ExtendedFdoClass;
                    if ((fdoClass != null) && (fdoClass.Tag is OSGeo.FDO.Schema.FeatureSchema))
                    {
                        OSGeo.FDO.Schema.FeatureSchema schema = fdoClass.Tag as OSGeo.FDO.Schema.FeatureSchema;
                        item.Group = hashtable[schema.Name] as ListViewGroup;
                    }
                }



            }
            // The title is set even when no list view is found.
            dlg.Text = Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.ExpressionBuilderTitle;
        }

        // Find the first ListView found under control
        //
        private static ListView FindListView(Control.ControlCollection controls)
        {
            // Depth-first search in collection order: a control's children are searched before its
            // later siblings, and the first ListView met is returned, or null when there is none.
            foreach (Control control in controls)
            {
                if (control is ListView)
                {
                    return control as ListView;
                }
                // if not a list view check its children.
                if (control.Controls.Count > 0)
                {
                    ListView listView = FindListView(control.Controls);
                    if (listView != null)
                        return listView;
                }
            }
            return null;
        }

        #region comparer class
        /// <summary>
        /// Orders ListViewGroup objects by header text using String.Compare.
        /// </summary>
        private class ListViewGroupSorter : System.Collections.IComparer
        {
            private SortOrder order;

            public ListViewGroupSorter(SortOrder theOrder)
            {
                order = theOrder;
            }

            public int Compare(object x, object y)
            {
                int result = String.Compare(
                    ((ListViewGroup)x).Header,
                    ((ListViewGroup)y).Header);

                // Only Ascending keeps the comparison; Descending and None both reverse it. For
                // headers "A" and "B" the raw result is negative, so ascending puts A first and
                // any other order puts B first.
                if (order == SortOrder.Ascending)
                    return result;
                else
                    return -result;
            }
        }
        #endregion

        private void miSetCoordinateSystem_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                var addDataTaskItemContext = DataContext as Context.AddDataTaskItemContext;
                SetCSonItem(addDataTaskItemContext);
            }
        }

        private void miFilterSource_Click(object sender, RoutedEventArgs e)
        {
            // No DataContext check is made here; SetFilteronItem itself returns on a null context.
            var addDataTaskItemContext = DataContext as Context.AddDataTaskItemContext;
            SetFilteronItem(addDataTaskItemContext);
        }

        private void miRemove_Click(object sender, RoutedEventArgs e)
        {
            // Removal needs an open add-data dialog because RemoveItem goes through its shared
            // context.
            if (AddDataDialog.CurrentInstance != null && DataContext != null)
            {
                var addDataTaskItemContext = DataContext as Context.AddDataTaskItemContext;
                RemoveItem(addDataTaskItemContext);
            }
        }

        private void miDuplicate_Click(object sender, RoutedEventArgs e)
        {
            var addDataTaskItemContext = DataContext as Context.AddDataTaskItemContext;
            // Duplication without an open dialog is flagged in debug builds and otherwise skipped.
            if (AddDataDialog.CurrentInstance == null)
            {
                System.Diagnostics.Debug.Assert(false);
                return;
            }
            AddDataDialog.CurrentInstance.DuplicateTaskItem(addDataTaskItemContext);
        }
        private void cmSource_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Applies the same visibility rules as the loaded handler to the menu items. The
            // separator is shown first and collapsed again for None and OptionsButton, where
            // neither item is visible.
            var addInDialogButtonsToShow = AddDataDialog.CurrentInstance.VisableControls;
            miSeparator.Visibility = Visibility.Visible;
            if (addInDialogButtonsToShow == Utils.ControlVisibilities.None)
            {
                miFilterSource.Visibility = Visibility.Collapsed;
                miSetCoordinateSystem.Visibility = Visibility.Collapsed;
                miSeparator.Visibility = Visibility.Collapsed;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.FilterButton)
            {
                miFilterSource.Visibility = Visibility.Visible;
                miSetCoordinateSystem.Visibility = Visibility.Collapsed;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.CoordinateSystemButton)
            {
                miFilterSource.Visibility = Visibility.Collapsed;
                miSetCoordinateSystem.Visibility = Visibility.Visible;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.OptionsButton)
            {
                miFilterSource.Visibility = Visibility.Hidden;
                miSetCoordinateSystem.Visibility = Visibility.Hidden;
                miSeparator.Visibility = Visibility.Collapsed;
            }
            else if (addInDialogButtonsToShow == Utils.ControlVisibilities.All)
            {
                miFilterSource.Visibility = Visibility.Visible;
                miSetCoordinateSystem.Visibility = Visibility.Visible;
            }
        }

    }
}
