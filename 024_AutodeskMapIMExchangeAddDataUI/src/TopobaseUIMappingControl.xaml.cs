/*
 * Lets the user map source classes and properties onto target classes and properties in a tree,
 * and turns each check box, combo box and expression-button action into a call on ActiveContext to
 * create or remove a class or property mapping. The expression button builds a property's
 * expression. It uses the value-mapping dialog when the target property has a value domain or its
 * original name is MODEL_NAME, and the expression editor otherwise. The result is stored on the
 * FeaturePropertyMapping row and pushed to the context only while the row is checked. Check state
 * flows both ways: a class row passes its state down to its property rows, and a property row
 * recomputes its parent's true, false or null state with IgnoreCheckBoxChange raised around that
 * update. The constructor also binds the select-all and deselect-all commands to the handlers on
 * MappingControlContext.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Gis.UI.ExpressionEditor;
using Autodesk.Map.IM.Data;
using JetBrains.Annotations;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Expression;
using OSGeo.FDO.ClientServices;
using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Map.IM.Exchange.AddData.UI.CustomControls;
using DataType = OSGeo.FDO.Schema.DataType;
using Expression = OSGeo.FDO.Expression.Expression;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for TopobaseUIMappingControl.xaml
    /// </summary>
    public partial class TopobaseUIMappingControl : DefaultUIMappingControl
    {
        public TopobaseUIMappingControl()
        {
            InitializeComponent();
            Initialize();
            CommandBindings.Add(new CommandBinding(Context.MappingControlContext.SelectAllCommand, MappingControlContext.OnSelectAllCommand, MappingControlContext.OnSelectAllCommandCanExecute));
            CommandBindings.Add(new CommandBinding(Context.MappingControlContext.DeselectAllCommand, MappingControlContext.OnDeselectAllCommand, MappingControlContext.OnDeselectAllCommandCanExecute));
        }

        #region Event Handling Methods

        /// <summary>
        /// Handles the expression button of a property row, whose DataContext is the
        /// FeaturePropertyMapping. Two data properties go to the value-mapping dialog when the
        /// target has a domain or is MODEL_NAME, and to the expression editor otherwise. Two
        /// geometric properties go to the expression editor. A data/geometric mix is rejected with
        /// an error box. The chosen text is parsed into propMapping.Expression, and a checked row
        /// is then re-registered with the context.
        /// </summary>
        private void ExpressionBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            FeaturePropertyMapping propMapping = btn.DataContext as FeaturePropertyMapping;
            // Becomes true only when the stored expression really changes (set, replaced or
            // cleared). It is what lets a checked mapping be recreated at the end.
            bool bUpdateProp = false;
            if (propMapping != null)
            {
                try
                {
                    if (propMapping.Target != null && propMapping.Source != null)
                    {
                        // A non-null domain means the target property has a fixed list of allowed
                        // values, which sends the row to the value-mapping dialog.
                        Domain domain = ActiveContext.ActiveTarget.GetAttributeValueDomain(propMapping.Parent.Target.Name, propMapping.Target.Name);
                        bool bModelName = false;
                        bool bNeedExpressionBuilder = false;
                        DataPropertyDefinition p_source = propMapping.Source as DataPropertyDefinition;
                        DataPropertyDefinition p_target = propMapping.Target as DataPropertyDefinition;
                        if (p_source != null && p_target != null)
                        {
                            string targetPropName = p_target.Name;
                            //get original name
                            IConnection modelingConnection = ActiveContext.ActiveTarget.Connection as IConnection;
                            if (modelingConnection != null)
                            {
                                // The displayed target property name can differ from its name in
                                // the IndustryModelSchema class, so the original name is fetched
                                // before testing it against MODEL_NAME.
                                IMsClass msclass = modelingConnection.SchemaCollection["IndustryModelSchema"].ClassCollection.FindItem(propMapping.Parent.Target.Name);
                                targetPropName = msclass.GetOriginalPropertyName(p_target.Name);
                                if (targetPropName.Contains("."))
                                {
                                    // Keeps only the part after the last dot. For
                                    // "ROAD.MODEL_NAME" the last dot is at index 4, so the
                                    // substring from 5 gives "MODEL_NAME".
                                    targetPropName = targetPropName.Substring(targetPropName.LastIndexOf(".") + 1);
                                }
                            }
                            //judge if the property need show model name value map window
                            if (domain != null || targetPropName.CompareTo("MODEL_NAME") == 0)
                            {
                                bModelName = true;
                            }
                            else
                            {
                                bModelName = false;
                            }

                        }
                        else if ((propMapping.Source is GeometricPropertyDefinition) && (propMapping.Target is GeometricPropertyDefinition))
                        {
                            // Neither flag is set for a geometry pair, so control falls to the
                            // expression-editor branch below, provided a data source exists.
                            bNeedExpressionBuilder = false;
                        }
                        else
                        {
                            // A data property paired with a geometric one cannot be mapped. The
                            // method returns here, leaving the mapping and its expression
                            // unchanged.
                            Autodesk.Map.IM.Forms.Application.Active.MessageBox(Properties.Resources.FailedMappingGeometricProperty, Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.Error, System.Windows.Forms.MessageBoxIcon.Error);
                            return;
                        }
                        //If property need value map, TypeMapping make action
                        if (bNeedExpressionBuilder || bModelName)
                        {
                            //For Value map,need show value mapping window.
                            if (bModelName)
                            {
                                //Load the model name into controlContext targetsList
                                if(domain!=null)
                                {
                                    // Domain entries become the target choices in the dialog. With
                                    // no domain, the MODEL_NAME case lists the model names of the
                                    // target class instead.
                                    ValueMappingControl.SetTargetPropertyList(domain.Entries);
                                }
                                else
                                {
                                    ValueMappingControl.SetTargetPropertyList(ActiveContext.ActiveTarget.GetModelNames(propMapping.Parent.Target.Name));
                                }
                                
                            }

                            //Set the value of the fileds with the current propertymapping

                            string strClassName = propMapping.Parent.Source.Name;
                            string strPropName = p_source.Name;
                            string strDescription = p_source.Description;

                            // Names and descriptions of both sides label the dialog. The source
                            // name is also used below to fetch the source values.
                            ValueMappingControl.SourcePropertyName = strPropName;
                            ValueMappingControl.TargetPropertyName = propMapping.Target.Name;
                            ValueMappingControl.SourcePropertyDisplayName = strDescription;
                            ValueMappingControl.TargetPropertyDisplayName = propMapping.Target.Description;

                            // Decimal, the integer types, Double and Single count as numeric.
                            // Every other data type, such as String or Boolean, sets
                            // SourceIsDigital to false.
                            switch (p_source.DataType)
                            {
                                case DataType.DataType_Decimal:
                                case DataType.DataType_Int16:
                                case DataType.DataType_Int32:
                                case DataType.DataType_Int64:
                                case DataType.DataType_Double:
                                case DataType.DataType_Single:
                                    ValueMappingControl.SourceIsDigital = true;
                                    break;
                                default:
                                    ValueMappingControl.SourceIsDigital = false;
                                    break;
                            }
                            Domain samplingInfoVDlist = null;
                            // A Topobase source can supply a value domain for the source property.
                            // Any other source, or a property without a domain, falls back to
                            // asking the data source for the property's values of that data type.
                            if (ActiveContext.DataSource is TopobaseSource)
                            {
                                TopobaseSource topoSource = ActiveContext.DataSource as TopobaseSource;
                                samplingInfoVDlist = topoSource.GetAttributeValueDomain(strClassName, strPropName);
                            }

                            if (samplingInfoVDlist != null)
                            {
                                ValueMappingControl.SetSourcePropertyList(samplingInfoVDlist.Entries);
                            }
                            else
                            {
                                ValueMappingControl.SetSourcePropertyList(ActiveContext.DataSource.GetAttributeValues(strClassName, strPropName, p_source.DataType));
                            }

                            switch (p_target.DataType)
                            {
                                case DataType.DataType_Decimal:
                                case DataType.DataType_Int16:
                                case DataType.DataType_Int32:
                                case DataType.DataType_Int64:
                                case DataType.DataType_Double:
                                case DataType.DataType_Single:
                                    ValueMappingControl.TargetIsDigital = true;
                                    break;
                                default:
                                    ValueMappingControl.TargetIsDigital = false;
                                    break;
                            }

                            // The existing expression is preloaded so the dialog edits the current
                            // mapping rather than starting empty.
                            if (propMapping.Expression != null)
                            {
                                ValueMappingControl.ExpressionValue = propMapping.Expression.ToString();
                            }

                            //show the value mapping window
                            if (ValueMappingControl.ShowDialog())
                            {
                                // Non-empty text is parsed into an FDO expression. A parse
                                // exception is reported by the catch at the end of the method, and
                                // the stored expression is then left as it was.
                                if (!string.IsNullOrEmpty(ValueMappingControl.ExpressionValue))
                                {
                                    propMapping.Expression = Expression.Parse(ValueMappingControl.ExpressionValue);
                                    bUpdateProp = true;
                                }
                                else
                                {
                                    // An empty result clears the expression. It counts as a change
                                    // only if there was an expression to clear.
                                    bUpdateProp = (propMapping.Expression != null);
                                    propMapping.Expression = null;
                                }
                            }
                        }
                        //For other property, call expression builder nterface
                        else if (ActiveContext.DataSource != null)
                        {
                            // Expression-editor path for data properties without value mapping and
                            // for geometry pairs. The editor is built on the source class's
                            // qualified name and a connection opened on the data source.
                            ClassDefinition sourceClass = null;

                            //Class type
                            sourceClass = propMapping.Parent.Source;

                            //add code to create IConnection object
                            OSGeo.FDO.Connections.IConnection conn = ActiveContext.DataSource.CreateOpenSourceConnection();
                            //Create Editor
                            ExpressionEditorContext evalContext = new ExpressionEditorContext(sourceClass.QualifiedName, conn);
                            evalContext.Purpose = ExpressionBuilderPurpose.ClassPropertyMappingControl;
                            // The editor is set to expect a string result and to take invalid
                            // characters into account in the class-property-mapping mode.
                            evalContext.ExpectedResultType = ExpectedResultType.String;
                            evalContext.UIOptions |= OptionsInterfaceType.AccountForInvalidChars;
                            ExpressionEditorUI expressionEditor = new ExpressionEditorUI(evalContext);
                            if (propMapping != null && propMapping.Expression != null)
                            {
                                expressionEditor.ExpressionValue = propMapping.Expression.ToString();
                            }
                            // Wraps the WPF window hosting this control so it can be passed as the
                            // owner of the WinForms editor dialog.
                            Wpf32Window win32_1 = new Wpf32Window(Window.GetWindow(this));
                            if (expressionEditor.ShowDialog(win32_1)==System.Windows.Forms.DialogResult.OK)
                            {
                                if (!string.IsNullOrEmpty(expressionEditor.ExpressionValue))
                                {
                                    propMapping.Expression = Expression.Parse(expressionEditor.ExpressionValue);
                                    bUpdateProp = true;
                                }
                                else
                                {
                                    bUpdateProp = (propMapping.Expression != null);
                                    propMapping.Expression = null;
                                }

                            }
                        }
                        // Only checked rows are pushed to the context. An unchecked row keeps its
                        // new expression and is registered when it is checked, because
                        // CheckBox_Checked calls CreatePropertyMapping.
                        if (propMapping.IsChecked == true)
                        {
                            //if is the mapping is checked, and the property's expression is changed, update the mapping
                            if (bUpdateProp)
                            {
                                ActiveContext.CreatePropertyMapping(propMapping, false);
                            }
                        }

                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from the lookups, the dialogs, the parse or the context calls
                    // is shown to the user instead of escaping the click handler.
                    System.Windows.MessageBox.Show(ex.Message, Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.ConvertToIndustryModel, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Repeats the value-mapping test of ExpressionBtn_Click and calls
        /// EditPropertyMergeBackExpress only when the row does not need value mapping. A pair that
        /// is not two data properties keeps bModelName false, so it also reaches the merge-back
        /// editor. This handler has no try/catch.
        /// </summary>
        private void ReserseExpressionBtn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            FeaturePropertyMapping propMapping = btn.DataContext as FeaturePropertyMapping;
            if (propMapping != null && propMapping.Target != null && propMapping.Source != null)
            {
                Domain domain = ActiveContext.ActiveTarget.GetAttributeValueDomain(propMapping.Parent.Target.Name, propMapping.Target.Name);
                bool bModelName = false;
                DataPropertyDefinition p_source = propMapping.Source as DataPropertyDefinition;
                DataPropertyDefinition p_target = propMapping.Target as DataPropertyDefinition;
                if (p_source != null && p_target != null)
                {
                    string targetPropName = p_target.Name;
                    //get original name
                    IConnection modelingConnection = ActiveContext.ActiveTarget.Connection as IConnection;
                    if (modelingConnection != null)
                    {
                        IMsClass msclass = modelingConnection.SchemaCollection["IndustryModelSchema"].ClassCollection.FindItem(propMapping.Parent.Target.Name);
                        targetPropName = msclass.GetOriginalPropertyName(p_target.Name);
                        if (targetPropName.Contains("."))
                        {
                            targetPropName = targetPropName.Substring(targetPropName.LastIndexOf(".") + 1);
                        }
                    }
                    //judge if the property need show model name value map window
                    if (domain != null || targetPropName.CompareTo("MODEL_NAME") == 0)
                    {
                        bModelName = true;
                    }
                }
                if (!bModelName)
                {
                    EditPropertyMergeBackExpress();
                }
            }
        }

        /// <summary>
        /// Reacts to a new target class or target property being picked in a row's combo box. The
        /// row's DataContext decides which kind of mapping is updated.
        /// </summary>
        private void AutoFilteredComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                try
                {
                    if (cb.DataContext is FeatureClassMapping)
                    {
                        FeatureClassMapping mapping = cb.DataContext as FeatureClassMapping;
                        // The old target is undone through a clone that carries the old target, so
                        // the live row keeps the newly selected one.
                        if (e.RemovedItems.Count == 1)
                        {
                            ClassDefinition oldd_class = e.RemovedItems[0] as ClassDefinition;
                            FeatureClassMapping oldmap = mapping.Clone() as FeatureClassMapping;
                            oldmap.Target = oldd_class;
                            ResetClassMapping(oldmap);
                        }

                        if (e.AddedItems.Count == 1)
                        {
                            // After the class mapping is created, the class check box is derived
                            // from its enabled, checked properties. For example, with 3
                            // properties: 0 checked unchecks the class and removes its mapping, 3
                            // checked checks it, and 2 makes it indeterminate. A disabled property
                            // is never counted, so a class that has one cannot reach true here.
                            ActiveContext.CreateClassMapping(mapping, true);
                            //It's when createmapping
                            int check_cnt = mapping.Properties.Count((prop) =>
                            {
                                if (prop.IsCheckEnabled && prop.IsChecked != null)
                                {
                                    return prop.IsChecked.Value;
                                }
                                return false;
                            });
                            if (check_cnt == 0)
                            {
                                mapping.IsChecked = false;
                                ActiveContext.RemoveClassMapping(mapping, false);
                            }
                            else if (check_cnt == mapping.Properties.Count)
                            {
                                mapping.IsChecked = true;
                            }
                            else
                            {
                                mapping.IsChecked = null;
                            }
                        }
                    }
                    else if (cb.DataContext is FeaturePropertyMapping)
                    {
                        FeaturePropertyMapping mapping = cb.DataContext as FeaturePropertyMapping;
                        if (e.RemovedItems.Count == 1)
                        {
                            PropertyDefinition oldd_prop = e.RemovedItems[0] as PropertyDefinition;
                            FeaturePropertyMapping oldmap = mapping.Clone() as FeaturePropertyMapping;
                            oldmap.Target = oldd_prop;
                            ResetPropertyMapping(oldmap);
                            // The expression is dropped with the old target, so the new target
                            // starts without one.
                            mapping.Expression = null;
                        }

                        if (e.AddedItems.Count == 1)
                        {
                            // As with expressions, only a checked row registers its new target
                            // with the context.
                            if (mapping.IsChecked.HasValue && mapping.IsChecked == true)
                            {
                                ActiveContext.CreatePropertyMapping(mapping, false);
                            }
                        }
                        // The button icon depends on the new target, so it is recomputed after
                        // every target change.
                        SetExpressionButtonContent(mapping);
                    }
                }
                catch (System.Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.ConvertToIndustryModel, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Chooses the expression button icon. Tray12 is used when the target has a value domain
        /// and a value-mapping control exists, or when two data properties differ in data type and
        /// a type-mapping control exists. For example, Int32 mapped to String gives Tray12. All
        /// other cases get the filter icon.
        /// </summary>
        private void SetExpressionButtonContent([NotNull] FeaturePropertyMapping mapping)
        {
            Domain domain = null;
            if (mapping.Parent != null && mapping.Parent.Target != null && mapping.Target != null)
            {
                domain = PluginManager.Instance.ActiveTarget.GetAttributeValueDomain(mapping.Parent.Target.Name, mapping.Target.Name);
            }
            if (domain != null && ValueMappingControl != null)
            {
                mapping.FilterImageSource = new Uri("Images/Tray12.ico", UriKind.Relative);
            }
            else if (mapping.Target != null && mapping.Source != null
                && mapping.Source.PropertyType == PropertyType.PropertyType_DataProperty
                && mapping.Target.PropertyType == PropertyType.PropertyType_DataProperty
                && ((DataPropertyDefinition)(mapping.Source)).DataType != ((DataPropertyDefinition)(mapping.Target)).DataType
                && TypeMappingControl != null)
            {
                mapping.FilterImageSource = new Uri("Images/Tray12.ico", UriKind.Relative);
            }
            else
            {
                mapping.FilterImageSource = new Uri("Images/filter.ico", UriKind.Relative);
            }
        }

        /// <summary>
        /// dataContextIsChanging is held true while the context is swapped and the target schema
        /// list is set from it. Setting SelectedItem there can raise OnTargetSchemaSelectionChanged
        /// within that window. Focus then moves to the source tree.
        /// </summary>
        protected override void SetDataContext(MappingControlContext context)
        {
            dataContextIsChanging = true;
            DataContext = context;
            if (context != null)
            {
                mTargetSchemaList.SelectedItem = context.CurrentTargetSchema;
            }
            dataContextIsChanging = false;
            SourceTree.Focus();
        }
        /// <summary>
        /// Supplies the Topobase context type whenever the base class asks for a new mapping
        /// context.
        /// </summary>
        protected override MappingControlContext CreateMappingControlContext()
        {
            return new TopobaseMappingControlContext();
        }

        protected override CustomControls.TreeView GetSourceTree()
        {
            return SourceTree;
        }

        /// <summary>
        /// A checked class row passes the state to its child items through the tree item in its
        /// Tag. It creates the class mapping and then a property mapping for each property that has
        /// both a source and a target. A checked property row creates its own mapping and
        /// recomputes its parent.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (cb.DataContext is FeatureClassMapping)
                {
                    SetCheckBoxStatus(cb.Tag as CustomControls.TreeViewItem, true);
                    FeatureClassMapping mapping = cb.DataContext as FeatureClassMapping;
                    ActiveContext.CreateClassMapping(mapping, true);
                    foreach (FeaturePropertyMapping prop in mapping.Properties)
                    {
                        if (prop.Source != null && prop.Target != null)
                        {
                            ActiveContext.CreatePropertyMapping(prop, false);
                        }
                    }
                }
                else if (cb.DataContext is FeaturePropertyMapping)
                {
                    FeaturePropertyMapping mapping = cb.DataContext as FeaturePropertyMapping;
                    ActiveContext.CreatePropertyMapping(mapping, false);

                    if (mapping.Parent != null)
                    {
                        // The parent becomes true when every sibling is checked, false when none
                        // is, and null otherwise. For example, 2 of 4 checked gives null.
                        bool bCheckAll = true, bUnCheckAll = true;

                        foreach (FeaturePropertyMapping map in mapping.Parent.Properties)
                        {
                            bCheckAll = bCheckAll && map.IsChecked != null && map.IsChecked == true;
                            bUnCheckAll = bUnCheckAll && (map.IsChecked == null || map.IsChecked == false);
                        }
                        // Raised only while the parent's check box is being set, then lowered
                        // again.
                        IgnoreCheckBoxChange = true;

                        if (bCheckAll)
                        {
                            SetCheckBoxStatus(mapping.Parent, true);
                        }
                        else if (bUnCheckAll)
                        {
                            SetCheckBoxStatus(mapping.Parent, false);
                        }
                        else
                        {
                            SetCheckBoxStatus(mapping.Parent, null);
                        }
                        IgnoreCheckBoxChange = false;
                    }
                }
            }
        }

        

        /// <summary>
        /// An unchecked class row passes false to its children and removes the class mapping. An
        /// unchecked property row removes its mapping and sets its parent to false when no sibling
        /// is still checked. If any sibling is still checked, the parent becomes null, so the
        /// parent never becomes true here.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (cb.DataContext is FeatureClassMapping)
                {
                    SetCheckBoxStatus(cb.Tag as CustomControls.TreeViewItem, false);
                    FeatureClassMapping mapping = cb.DataContext as FeatureClassMapping;
                    ActiveContext.RemoveClassMapping(mapping, false);
                }
                else if (cb.DataContext is FeaturePropertyMapping)
                {
                    FeaturePropertyMapping mapping = cb.DataContext as FeaturePropertyMapping;
                    ActiveContext.RemovePropertyMapping(mapping);
                    if (mapping.Parent != null)
                    {
                        bool bUnCheckAll = true;

                        foreach (FeaturePropertyMapping map in mapping.Parent.Properties)
                        {
                            if (map.IsChecked != null && map.IsChecked == true)
                            {
                                bUnCheckAll = false;
                                break;
                            }
                        }
                        IgnoreCheckBoxChange = true;

                        if (bUnCheckAll)
                        {
                            SetCheckBoxStatus(mapping.Parent, false);
                        }
                        else
                        {
                            SetCheckBoxStatus(mapping.Parent, null);
                        }
                        IgnoreCheckBoxChange = false;
                    }
                }
            }
        }

        /// <summary>
        /// An expanding tree item passes its check box state to its children. An indeterminate
        /// (null) item leaves them as they are.
        /// </summary>
        private void SourceTree_Expanded(object sender, RoutedEventArgs e)
        {
            CustomControls.TreeViewItem item = sender as CustomControls.TreeViewItem;
            CheckBox cb = GetCheckBox(item);

            if (cb != null)
            {
                if (cb.IsChecked != null)
                {
                    bool status = (bool)cb.IsChecked;
                    SetCheckBoxStatus(item, status);
                }
            }

        }

        /// <summary>
        /// Marking the query handled without setting CanExecute leaves it at its default of false
        /// and stops it from routing further.
        /// </summary>
        private void OnDeferScrollToOffsetCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Cancelling the clean-up keeps item containers alive instead of letting the virtualizing
        /// panel discard them as they scroll out of view.
        /// </summary>
        void VirtualizingStackPanel_CleanUpVirtualizedItem(object sender, CleanUpVirtualizedItemEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Sorts a tree item's children by source description, ascending. The count test keeps
        /// repeated Loaded events from adding the same sort again.
        /// </summary>
        private void SourceTree_Loaded(object sender, RoutedEventArgs e)
        {
            CustomControls.TreeViewItem tr = sender as CustomControls.TreeViewItem;
            if (tr == null)
            {
                return;
            }

            ICollectionView myDataView = System.Windows.Data.CollectionViewSource.GetDefaultView(tr.ItemsSource);
            if (myDataView != null && myDataView.CanSort)
            {
                if (myDataView.SortDescriptions.Count == 0)
                {
                    myDataView.SortDescriptions.Add(new SortDescription("Source.Description", ListSortDirection.Ascending));
                }
            }
        }

        private void MainFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // The toolbar template's overflow area is looked up by name and collapsed when it is
            // found.
            System.Windows.FrameworkElement  overflowGrid  =this.toolBar.Template.FindName("OverflowGrid",this.toolBar) as System.Windows.FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only a real width change resizes the property description text. Its maximum width is
        /// half the new width minus the first and third outer columns and the inner second column.
        /// For example, 800 / 2 - (20 + 30 + 40) = 310.
        /// </summary>
        private void MappingGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Grid grid = sender as Grid;
            if ((e.NewSize.Width > 0) && (e.NewSize.Width != e.PreviousSize.Width))
            {
                Grid PropMapping_Grid = grid.FindName("mPropMappingGrid") as Grid;
                if (PropMapping_Grid != null && PropMapping_Grid.ColumnDefinitions.Count >= 3)
                {
                    Grid tempGrid = PropMapping_Grid.Children[1] as Grid;
                    if (tempGrid != null)
                    {
                        TextBlock propDesTextBlock = tempGrid.FindName("mPropDescText") as TextBlock;
                        if (propDesTextBlock != null)
                        {
                            double droperWidth = PropMapping_Grid.ColumnDefinitions[0].Width.Value;
                            double pc_checkboxWidth = PropMapping_Grid.ColumnDefinitions[2].Width.Value;
                            propDesTextBlock.MaxWidth = (e.NewSize.Width) / 2 - (droperWidth + pc_checkboxWidth + tempGrid.ColumnDefinitions[1].Width.Value);


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the target schema change to ConfirmTargetSchemaChange with the original event
        /// arguments.
        /// </summary>
        private void OnTargetSchemaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConfirmTargetSchemaChange(sender, e);
        }

        #endregion

    }
}
