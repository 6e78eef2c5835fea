/*
 * Code-behind for a WPF control that maps source feature classes and properties onto target ones
 * through a checkbox tree, combo boxes, context menus and dialogs. XAML events go to the active
 * MappingControlContext (ActiveContext), which creates or removes class and property mappings; the
 * class checkbox state is worked out here from its property rows. A property's values are mapped
 * either through ValueMappingControl, which pairs source values with a target domain or model-name
 * list, or through an expression editor opened on the source class. Class extract and merge
 * conditions are edited in a modal ExpressionEditorUI, and the filter text is converted between
 * source and target coordinate systems when they differ. Two flags are shared with the base
 * control: IgnoreCheckBoxChange is set while parent checkboxes are updated, and
 * dataContextIsChanging is set while the data context is swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Autodesk.Gis.Map.UI;
using Autodesk.Gis.UI.ExpressionEditor;
using ManagedInternal.ErrorStackWrapper;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Schema;
using JetBrains.Annotations;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using ClassDefinition = OSGeo.FDO.Schema.ClassDefinition;
using DataPropertyDefinition = OSGeo.FDO.Schema.DataPropertyDefinition;
using Domain = Autodesk.Map.IM.Data.Domain;
using Expression = OSGeo.FDO.Expression.Expression;
using Form = System.Windows.Forms.Form;
using IConnection = OSGeo.FDO.Connections.IConnection;
using IMsClass = Autodesk.Gis.Map.Platform.ModelingService.IMsClass;
using MessageBox = System.Windows.MessageBox;
using PropertyDefinition = OSGeo.FDO.Schema.PropertyDefinition;
using TreeViewItem = Autodesk.Map.IM.Exchange.AddData.UI.CustomControls.TreeViewItem;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    ///     Interaction logic for GisFileMappingControl.xaml
    /// </summary>
    public partial class GisFileMappingControl : DefaultUIMappingControl
    {
        /// <summary>
        /// Width of the left grid column, Auto by default. mSourceSchemaList_SizeChanged sets it
        /// from the source schema list's width.
        /// </summary>
        public static readonly DependencyProperty LeftColumnWidthProperty
            = DependencyProperty.Register("LeftColumnWidth", typeof(GridLength), typeof(GisFileMappingControl),
                                          new UIPropertyMetadata(GridLength.Auto));

        /// <summary>
        /// Width of the right grid column, Auto by default. mTargetSchemaList_SizeChanged sets it
        /// from the target schema list's width.
        /// </summary>
        public static readonly DependencyProperty RightColumnWidthProperty
            = DependencyProperty.Register("RightColumnWidth", typeof(GridLength), typeof(GisFileMappingControl),
                                          new UIPropertyMetadata(GridLength.Auto));

        /// <summary>
        /// Constructor
        /// </summary>
        public GisFileMappingControl()
        {
            // The XAML-defined elements exist only after this call, so it runs before the base
            // Initialize and before the command bindings are added.
            InitializeComponent();
            Initialize();
            // Select All and Deselect All are handled by static handlers on MappingControlContext.
            // They are bound here so that the commands work inside this control.
            this.CommandBindings.Add(new CommandBinding(MappingControlContext.SelectAllCommand,
                                                        MappingControlContext.OnSelectAllCommand,
                                                        MappingControlContext.OnSelectAllCommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(MappingControlContext.DeselectAllCommand,
                                                        MappingControlContext.OnDeselectAllCommand,
                                                        MappingControlContext.OnDeselectAllCommandCanExecute));
        }

        /// <summary>
        /// CLR wrapper over LeftColumnWidthProperty, so bindings and code share one stored value.
        /// </summary>
        public GridLength LeftColumnWidth
        {
            get { return (GridLength)GetValue(LeftColumnWidthProperty); }
            set { SetValue(LeftColumnWidthProperty, value); }
        }

        /// <summary>
        /// CLR wrapper over RightColumnWidthProperty.
        /// </summary>
        public GridLength RightColumnWidth
        {
            get { return (GridLength)GetValue(RightColumnWidthProperty); }
            set { SetValue(RightColumnWidthProperty, value); }
        }

        /// <summary>
        /// Opens the right editor for one property mapping and then resubmits the mapping to the
        /// context. A domain-table editor (ValueMappingControl) is used when the target property
        /// has a value domain, when its original name is MODEL_NAME, or on the
        /// Autodesk.DesignService provider for the source properties colorindex, lineweight and
        /// linetype. Otherwise, unless onlyDomainTable is true, the expression editor is opened on
        /// the source class. Nothing is opened unless both Source and Target are set, and any
        /// exception ends in an error box.
        /// </summary>
        private void EditPropertyMappingMethod(FeaturePropertyMapping pMapping, bool onlyDomainTable = false)
        {
            // Return early if there is nothing to edit
            if (ActiveContext == null || pMapping == null)
                return;

            try
            {
                if (pMapping.Target != null && pMapping.Source != null)
                {
                    // Exact, case-sensitive match on the provider name. A null provider name
                    // counts as not DesignService.
                    bool isDesignService = (null != this.ActiveContext.DataSource.ConnectionInfo.ProviderName) &&
                                                  (this.ActiveContext.DataSource.ConnectionInfo.ProviderName.Equals("Autodesk.DesignService"));


                    bool isTargetProperty = false;
                    bool exceptionProperty = false;

                    // Domain of the target attribute, looked up by target class name and target
                    // property name. The code treats null as "this property has no domain".
                    var d = ActiveContext.ActiveTarget.GetAttributeValueDomain(pMapping.Parent.Target.Name, pMapping.Target.Name);


                    // Both sides must be data properties for any domain-table case to apply. If
                    // either cast fails, only the expression-editor path is left.
                    var dpdSource = pMapping.Source as DataPropertyDefinition;
                    var dpdTarget = pMapping.Target as DataPropertyDefinition;

                    // Check if the current properuty is for MS target
                    if ((dpdSource != null) && (dpdTarget != null))
                    {
                        // Starts as the FDO-facing name and is replaced by the original name only
                        // when the target connection is a Modeling Service connection.
                        string targetName = dpdTarget.Name;

                        Autodesk.Gis.Map.Platform.ModelingService.IConnection targetConnection = this.ActiveContext.ActiveTarget.Connection as Autodesk.Gis.Map.Platform.ModelingService.IConnection;
                        if (targetConnection != null)
                        {
                            // The class is always looked up in this one fixed schema, by the
                            // target class name of the parent mapping.
                            string msSchemaName = "IndustryModelSchema";
                            string msClassName = pMapping.Parent.Target.Name;


                            IMsClass msClass = targetConnection.SchemaCollection[msSchemaName].ClassCollection.FindItem(msClassName); //-V807
                             // The original property name may come back schema-qualified, which is
                             // why the prefix is stripped just below.
                             targetName = msClass.GetOriginalPropertyName(dpdTarget.Name);

                            // strip the schemaName
                            if (targetName.Contains("."))
                            {
                                // Keeps only the text after the last dot. For example,
                                // "Schema.MODEL_NAME" becomes "MODEL_NAME" and then matches the
                                // check below.
                                targetName = targetName.Substring(targetName.LastIndexOf(".") + 1);
                            }
                        }

                        // Make sure we've got a domain or model name
                        if ((d != null) || (targetName.CompareTo("MODEL_NAME") == 0))
                        {
                            isTargetProperty = true;
                        }

                        if (isDesignService)
                        {
                            // Only need to set predined domain tables for source properties 
                            // with names: colorindex, lineweight, linetype
                            string sourceName = dpdSource.Name;
                            // Case-sensitive, so a source property named "ColorIndex" does not
                            // qualify.
                            if ((sourceName.Equals("colorindex")) || (sourceName.Equals("lineweight")) || (sourceName.Equals("linetype")))
                            {
                                exceptionProperty = true;
                            }
                        }
                    }

                    // A DesignService exception property opens the domain-table dialog even
                    // without a domain. In that case the target list is not refreshed, because the
                    // block below only runs when isTargetProperty is true.
                    if (((isDesignService == true) && (exceptionProperty == true)) || isTargetProperty)
                    {
                        if (isTargetProperty)
                        {
                            if (d != null)
                            {
                                // Domain entries become the choices on the target side of the
                                // value table.
                                ValueMappingControl.SetTargetPropertyList(d.Entries);
                            }
                            else
                            {
                                // Design Service
                                ValueMappingControl.SetTargetPropertyList(ActiveContext.ActiveTarget.GetModelNames(pMapping.Parent.Target.Name));
                            }
                        }

                        // The source class's qualified name and the source property name decide
                        // which source values are read into the table.
                        string className = pMapping.Parent.Source.QualifiedName;
                        string propertyName = dpdSource.Name;

                        ValueMappingControl.SourcePropertyName = propertyName;
                        // The target column is labelled with the target property's Description,
                        // not its Name.
                        ValueMappingControl.TargetPropertyName = pMapping.Target.Description;

                        // Decimal, Double, Int16, Int32, Int64 and Single count as numeric. Every
                        // other data type, Byte included, is treated as non-numeric.
                        if ((dpdSource.DataType == DataType.DataType_Decimal) ||
                            (dpdSource.DataType == DataType.DataType_Double) ||
                            (dpdSource.DataType == DataType.DataType_Int16) ||
                            (dpdSource.DataType == DataType.DataType_Int32) ||
                            (dpdSource.DataType == DataType.DataType_Int64) ||
                            (dpdSource.DataType == DataType.DataType_Single))
                        {
                            ValueMappingControl.SourceIsDigital = true;
                        }
                        else
                        {
                            ValueMappingControl.SourceIsDigital = false;
                        }

                        // Fills the source side with the attribute values that the data source
                        // returns for this class and property, read as the source property's data
                        // type.
                        ValueMappingControl.SetSourcePropertyList(ActiveContext.DataSource.GetAttributeValues(className, propertyName, dpdSource.DataType));

                        // The same numeric classification, applied to the target property.
                        if ((dpdTarget.DataType == DataType.DataType_Decimal) ||
                            (dpdTarget.DataType == DataType.DataType_Double) ||
                            (dpdTarget.DataType == DataType.DataType_Int16) ||
                            (dpdTarget.DataType == DataType.DataType_Int32) ||
                            (dpdTarget.DataType == DataType.DataType_Int64) ||
                            (dpdTarget.DataType == DataType.DataType_Single))
                        {
                            ValueMappingControl.TargetIsDigital = true;
                        }
                        else
                        {
                            ValueMappingControl.TargetIsDigital = false;
                        }

                        if (pMapping.Expression != null)
                        {
                            // An existing value mapping is loaded as text so that the dialog can
                            // show it for editing.
                            ValueMappingControl.ExpressionValue = pMapping.Expression.ToString();
                        }

                        // Only an OK result (true) writes back. An empty result clears the mapping
                        // expression, and anything else is parsed into an FDO Expression.
                        if (ValueMappingControl.ShowDialog() == true)
                        {
                            string expression = ValueMappingControl.ExpressionValue;
                            if (!string.IsNullOrEmpty(expression))
                            {
                                pMapping.Expression = Expression.Parse(expression);
                            }
                            else
                            {
                                pMapping.Expression = null;
                            }
                        }
                    }
                    else if (!onlyDomainTable && ActiveContext.DataSource != null && pMapping != null)
                    {
                        // Reached only when no domain-table case applies and the caller allows
                        // expressions. A fresh open connection to the source is handed to the base
                        // expression editor.
                        IConnection connection = ActiveContext.DataSource.CreateOpenSourceConnection();
                        string expr;

                        // Starts from the current expression text, or an empty string. The mapping
                        // changes only when the editor reports acceptance, and an empty result
                        // sets Expression to null.
                        if (EditPropertyExpression(connection, pMapping.Parent.Source,
                                                   pMapping.Expression == null ? string.Empty : pMapping.Expression.ToString(),
                                                   out expr))
                        {
                            pMapping.Expression = string.IsNullOrEmpty(expr) ? null : Expression.Parse(expr);
                        }
                    }

                    // Runs whether or not a dialog was accepted, so the context always receives
                    // the mapping in its current state.
                    ActiveContext.CreatePropertyMapping(pMapping);
                }
            }
            catch (System.Exception ex)
            {
                // Errors shown here include failures to parse the text entered in either dialog.
                MessageBox.Show(ex.Message,
                                Properties.Resources.ConvertToIndustryModel,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Handles a combo box in a class row or a property row. Tag "Source" marks the source-side
        /// combo, and any other Tag marks the target side. The old pairing is reset before the new
        /// one is created: a clone carrying the removed item is passed to the reset, so the reset
        /// sees the mapping as it was before the change.
        /// </summary>
        private void AutoFilteredComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox autoFilterCombox = sender as ComboBox;

            if (autoFilterCombox == null)
            {
                return;
            }

            try
            {
                if (autoFilterCombox.DataContext is FeatureClassMapping)
                {
                    FeatureClassMapping classMapping = autoFilterCombox.DataContext as FeatureClassMapping;

                    // The first selection reports no removed items, so there is nothing to reset.
                    // A change that removes more than one item is not handled here.
                    if (e.RemovedItems.Count == 1)
                    {
                        ClassDefinition removedClass = e.RemovedItems[0] as ClassDefinition;
                        // A clone is used so that the live mapping keeps the newly chosen item
                        // while the clone describes the old pair.
                        FeatureClassMapping recoverMapping = (FeatureClassMapping)classMapping.Clone();

                        // Tag is read with ToString, so each combo must have its Tag set.
                        if (autoFilterCombox.Tag.ToString().Equals("Source"))
                        {
                            recoverMapping.Source = removedClass;
                        }
                        else
                        {
                            recoverMapping.Target = removedClass;
                        }

                        // The clone takes over the existing MappingClass for the reset, and the
                        // live mapping is then detached from it so that CreateClassMapping below
                        // can build a new one.
                        recoverMapping.MappingClass = classMapping.MappingClass;
                        ResetClassMapping(recoverMapping);
                        classMapping.MappingClass = null;
                    }

                    if (e.AddedItems.Count == 1)
                    {
                        // After the class mapping is recreated, the class checkbox is set from its
                        // properties, counting only those that are check-enabled and checked.
                        ActiveContext.CreateClassMapping(classMapping, true);

                        // For example, with 5 properties: 0 counted gives unchecked and the class
                        // mapping is removed again, 5 gives checked, and 3 gives indeterminate. If
                        // any property is not check-enabled the count cannot reach the total, so
                        // the class stays indeterminate.
                        int selecteds = classMapping.Properties.Count(prop => prop.IsCheckEnabled && (prop.IsChecked ?? false));
                        if (selecteds == 0)
                        {
                            classMapping.IsChecked = false;
                            ActiveContext.RemoveClassMapping(classMapping);
                        }
                        else if (selecteds == classMapping.Properties.Count)
                        {
                            classMapping.IsChecked = true;
                        }
                        else
                        {
                            classMapping.IsChecked = null;
                        }
                    }
                }
                else if (autoFilterCombox.DataContext is FeaturePropertyMapping)
                {
                    // Property combos follow the same reset-then-create sequence as class combos.
                    FeaturePropertyMapping propMapping = autoFilterCombox.DataContext as FeaturePropertyMapping;

                    if (e.RemovedItems.Count == 1)
                    {
                        PropertyDefinition removedClass = e.RemovedItems[0] as PropertyDefinition;
                        FeaturePropertyMapping recoverMapping = (FeaturePropertyMapping)propMapping.Clone();

                        if (autoFilterCombox.Tag.ToString().Equals("Source"))
                        {
                            recoverMapping.Source = removedClass;
                        }
                        else
                        {
                            recoverMapping.Target = removedClass;
                        }

                        // The clone takes over the existing MappingProperty for the reset. The
                        // live mapping then loses both that link and its expression, so the new
                        // pair starts with no expression from the old pair.
                        recoverMapping.MappingProperty = propMapping.MappingProperty;
                        ResetPropertyMapping(recoverMapping);
                        propMapping.MappingProperty = null;
                        propMapping.Expression = null;
                    }

                    if (e.AddedItems.Count == 1)
                    {
                        // Only checked or indeterminate rows get a mapping. An unchecked row only
                        // takes on the new selection.
                        if (propMapping.IsChecked == true || propMapping.IsChecked == null)
                        {
                            ActiveContext.CreatePropertyMapping(propMapping);
                        }
                    }

                    // The row icon depends on the current Source and Target, so it is refreshed
                    // after either change.
                    SetExpressionButtonContent(propMapping);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message,
                                Properties.Resources.ConvertToIndustryModel,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Chooses the row's method icon. Tray12 is used when the target property has a value
        /// domain and ValueMappingControl exists, or when both ends are data properties with
        /// different data types and TypeMappingControl exists; any other case uses filter.ico. The
        /// domain is read through PluginManager.Instance.ActiveTarget, not through ActiveContext.
        /// </summary>
        private void SetExpressionButtonContent([NotNull] FeaturePropertyMapping mapping)
        {
            // Get the domain
            Domain domain = null;
            if (mapping.Parent != null && mapping.Parent.Target != null && mapping.Target != null)
            {
                domain = PluginManager.Instance.ActiveTarget.GetAttributeValueDomain(mapping.Parent.Target.Name, mapping.Target.Name);
            }

            if (domain != null && ValueMappingControl != null)
            {
                mapping.FilterImageSource = new Uri("Images/Tray12.ico", UriKind.Relative);
            }
            else if (mapping.Target != null && mapping.Source != null && mapping.Source.PropertyType == PropertyType.PropertyType_DataProperty && mapping.Target.PropertyType == PropertyType.PropertyType_DataProperty && ((DataPropertyDefinition)mapping.Source).DataType != ((DataPropertyDefinition)mapping.Target).DataType && TypeMappingControl != null)
            {
                mapping.FilterImageSource = new Uri("Images/Tray12.ico", UriKind.Relative);
            }
            else
            {
                mapping.FilterImageSource = new Uri("Images/filter.ico", UriKind.Relative);
            }
        }

        /// <summary>
        /// dataContextIsChanging stays true while DataContext is swapped and the target schema list
        /// is reselected, since setting SelectedItem raises SelectionChanged. It is cleared before
        /// focus moves to the source tree.
        /// </summary>
        protected override void SetDataContext(MappingControlContext context)
        {
            dataContextIsChanging = true;
            DataContext = context;

            if (context != null)
            {
                // With a null context, the target schema list keeps whatever selection it had.
                mTargetSchemaList.SelectedItem = context.CurrentTargetSchema;
            }

            dataContextIsChanging = false;
            SourceTree.Focus();
        }

        /// <summary>
        /// Factory hook for the base control. Each call returns a new, empty MappingControlContext.
        /// </summary>
        protected override MappingControlContext CreateMappingControlContext()
        {
            return new MappingControlContext();
        }

        /// <summary>
        /// Gives the base control this control's source tree to work with.
        /// </summary>
        protected override CustomControls.TreeView GetSourceTree()
        {
            return SourceTree;
        }
        #region events

        /// <summary>
        /// Checking a class cascades the checked state to the tree item held in the checkbox's Tag,
        /// creates the class mapping, and creates a mapping for each property that has both Source
        /// and Target. Checking a property creates its mapping and then recomputes the parent
        /// class's three-state box.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;

            if (chkBox != null)
            {
                if (chkBox.DataContext is FeatureClassMapping)
                {
                    // The checkbox's Tag must hold the class's tree item. If it does not, the
                    // as-cast passes null to SetCheckBoxStatus.
                    SetCheckBoxStatus(chkBox.Tag as TreeViewItem, true);

                        FeatureClassMapping fcMapping = chkBox.DataContext as FeatureClassMapping;
                        ActiveContext.CreateClassMapping(fcMapping, true);

                        foreach (FeaturePropertyMapping property in fcMapping.Properties)
                        {
                            // A property row without both ends has nothing to map, so it is left
                            // out.
                            if (property.Source != null && property.Target != null)
                            {
                                ActiveContext.CreatePropertyMapping(property);
                            }
                        }

                }
                else if (chkBox.DataContext is FeaturePropertyMapping)
                {
                    FeaturePropertyMapping propMapping =
                        chkBox.DataContext as FeaturePropertyMapping;
                    ActiveContext.CreatePropertyMapping(propMapping);

                    #region Check the Class CheckBox status
                    if (propMapping.Parent != null)
                    {
                        // allSelected survives only if every property is true. allUnselected
                        // survives only if none is true, and null counts as not selected. For
                        // example, [true, null, false] clears both flags, so the parent becomes
                        // indeterminate.
                        bool allSelected = true;
                        bool allUnselected = true;

                        foreach (FeaturePropertyMapping prop in propMapping.Parent.Properties)
                        {
                            allSelected &= (prop.IsChecked != null && prop.IsChecked.GetValueOrDefault() == true);
                            allUnselected &= (prop.IsChecked != true);
                        }

                        // The parent checkbox is changed with IgnoreCheckBoxChange set, and the
                        // flag is cleared right after the update.
                        IgnoreCheckBoxChange = true;

                        if (allSelected)
                        {
                            SetCheckBoxStatus(propMapping.Parent, true);
                        }
                        else if (allUnselected)
                        {
                            SetCheckBoxStatus(propMapping.Parent, false);
                        }
                        else
                        {
                            SetCheckBoxStatus(propMapping.Parent, null);
                        }

                        IgnoreCheckBoxChange = false;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Unchecking a class cascades false to its tree item and removes the class mapping.
        /// Unchecking a property removes its mapping and then updates the parent box.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;

            if (chkBox != null)
            {
                if (chkBox.DataContext is FeatureClassMapping)
                {
                    SetCheckBoxStatus(chkBox.Tag as TreeViewItem, false);

                    FeatureClassMapping fcMapping = chkBox.DataContext as FeatureClassMapping;
                    ActiveContext.RemoveClassMapping(fcMapping);
                }
                else if (chkBox.DataContext is FeaturePropertyMapping)
                {
                    FeaturePropertyMapping propMapping =
                        chkBox.DataContext as FeaturePropertyMapping;
                    ActiveContext.RemovePropertyMapping(propMapping);

                    #region Check the Class CheckBox status
                    if (propMapping.Parent != null)
                    {
                        // The parent can only become unchecked or indeterminate here, never
                        // checked, since one property was just cleared. A single remaining true
                        // property is enough to make it indeterminate.
                        bool allUnselected = true;
                        foreach (FeaturePropertyMapping prop in propMapping.Parent.Properties)
                        {
                            if (prop.IsChecked != null &&
                                prop.IsChecked.GetValueOrDefault() == true)
                            {
                                allUnselected = false;
                                break;
                            }
                        }

                        // The same IgnoreCheckBoxChange bracket as in CheckBox_Checked.
                        IgnoreCheckBoxChange = true;

                        if (allUnselected)
                        {
                            SetCheckBoxStatus(propMapping.Parent, false);
                        }
                        else
                        {
                            SetCheckBoxStatus(propMapping.Parent, null);
                        }

                        IgnoreCheckBoxChange = false;
                    }
                    #endregion
                }
            }
        }


        /// <summary>
        /// When a node expands, its definite checked or unchecked state is applied again through
        /// SetCheckBoxStatus. An indeterminate node is left alone, because its children are mixed
        /// on purpose.
        /// </summary>
        private void SourceTree_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            CheckBox chkBox = GetCheckBox(treeViewItem);

            if (chkBox != null)
            {
                bool? isChecked = chkBox.IsChecked;

                if (isChecked != null)
                {
                    SetCheckBoxStatus(treeViewItem, isChecked.Value);
                }
            }
        }

        /// <summary>
        /// Handled is set but CanExecute is not, so it stays at its default of false, and the query
        /// stops routing past this handler.
        /// </summary>
        private void OnDeferScrollToOffsetCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //ignore this one, since when error happens, it will affect the loop. 
            e.Handled = true;
        }

        /// <summary>
        /// Cancelling the cleanup keeps item containers alive when they scroll out of view, so a
        /// row's state is not rebuilt from a recycled container. The cost is memory held for every
        /// item that has been realized.
        /// </summary>
        private void VirtualizingStackPanel_CleanUpVirtualizedItem(object sender, CleanUpVirtualizedItemEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Sorts a node's children by source name in ascending order on the collection's default
        /// view. The sort is added only when none exists, so repeated Loaded events do not stack
        /// duplicate sort keys.
        /// </summary>
        private void SourceTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvItem = sender as Autodesk.Map.IM.Exchange.AddData.UI.CustomControls.TreeViewItem;

            if (tvItem == null)
            {
                return;
            }
            System.ComponentModel.ICollectionView v = System.Windows.Data.CollectionViewSource.GetDefaultView(tvItem.ItemsSource);

            if (v != null && v.CanSort == true && v.SortDescriptions.Count == 0)
            {
                v.SortDescriptions.Add(new System.ComponentModel.SortDescription("Source.Name", System.ComponentModel.ListSortDirection.Ascending));
            }

        }

        /// <summary>
        /// Hides the toolbar's overflow area by looking up the "OverflowGrid" part in its template.
        /// If the template has no such part, nothing changes.
        /// </summary>
        private void MainFrame_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement overflow = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;

            if (overflow != null)
            {
                overflow.Visibility = Visibility.Collapsed;
            }
        }

        private void btnAddClassMapping_Click(object sender, RoutedEventArgs e)
        {
            MappingControlContext context = ActiveContext;

            if (context == null)
            {
                return;
            }
            // A new class mapping needs at least one class in the current source schema. Without
            // one, an error box is shown instead.
            if (context.CurrentSourceSchema != null && context.CurrentSourceSchema.Classes.Count > 0)
            {
                context.CreateEmptyFeatureClassMapping();
            }
            else
            {
                MessageBox.Show(Properties.Resources.CannotAddNewClassMapping,
                                Properties.Resources.Error,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Acts only when a class mapping is selected in the source tree. A selected property row
        /// is ignored.
        /// </summary>
        private void btnRemoveClassMapping_Click(object sender, RoutedEventArgs e)
        {
            if (SourceTree.SelectedValue == null)
            {
                return;
            }

            MappingControlContext context = ActiveContext;
            if (context == null)
            {
                return;
            }
            if (SourceTree.SelectedValue is FeatureClassMapping)
            {
                context.RemoveFeatureClassMapping(SourceTree.SelectedValue as FeatureClassMapping);
            }
        }

        /// <summary>
        /// Opens the button's own context menu just below the button. The button must have a
        /// ContextMenu set.
        /// </summary>
        private void btnDropMenu_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.Placement = PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// The menu entry reuses the toolbar button's handler.
        /// </summary>
        private void miAddClassMapping_Click(object sender, RoutedEventArgs e)
        {
            btnAddClassMapping_Click(sender, e);
        }

        /// <summary>
        /// The menu entry reuses the toolbar button's handler.
        /// </summary>
        private void miRemoveClassMapping_Click(object sender, RoutedEventArgs e)
        {
            btnRemoveClassMapping_Click(sender, e);
        }

        /// <summary>
        /// Duplicates the selected class mapping through the context. Property rows are ignored.
        /// </summary>
        private void miDuplicateClassMapping_Click(object sender, RoutedEventArgs e)
        {
            if (SourceTree.SelectedValue == null)
            {
                return;
            }
            MappingControlContext context = ActiveContext;
            if (context == null)
            {
                return;
            }
            if (SourceTree.SelectedValue is FeatureClassMapping)
            {
                context.DuplicateFeatureClassMapping(SourceTree.SelectedValue as FeatureClassMapping);
            }
        }

        /// <summary>
        /// Extract condition: edits the source-side Filter of the selected class mapping.
        /// </summary>
        private void miDefExtractCondition_Click(object sender, RoutedEventArgs e)
        {
            if (SourceTree.SelectedValue == null)
            {
                return;
            }
            MappingControlContext context = ActiveContext;
            if (context == null)
            {
                return;
            }
            if (SourceTree.SelectedValue is FeatureClassMapping)
            {
                SetFeatureClassFilter(context, SourceTree.SelectedValue as FeatureClassMapping);
            }
        }

        /// <summary>
        /// Merge condition: passes forTarget = true, so the target-side ReverseFilter is edited.
        /// </summary>
        private void miDefMergeCondition_Click(object sender, RoutedEventArgs e)
        {
            if (SourceTree.SelectedValue == null)
            {
                return;
            }
            MappingControlContext context = ActiveContext;
            if (context == null)
            {
                return;
            }
            if (SourceTree.SelectedValue is FeatureClassMapping)
            {
                SetFeatureClassFilter(context, SourceTree.SelectedValue as FeatureClassMapping, true);
            }
        }

        /// <summary>
        /// Works whether a class or one of its property rows is selected. A property row resolves
        /// to its Parent class, and the new attribute mapping is added there.
        /// </summary>
        private void miAddAttributeMapping_Click(object sender, RoutedEventArgs e)
        {
            if (SourceTree.SelectedValue == null)
            {
                return;
            }
            FeatureClassMapping fcMapping = null;

            fcMapping = SourceTree.SelectedValue as FeatureClassMapping;
            if (fcMapping == null && SourceTree.SelectedValue is FeaturePropertyMapping)
            {
                FeaturePropertyMapping property = SourceTree.SelectedValue as FeaturePropertyMapping;
                fcMapping = property.Parent;
            }
            if (fcMapping != null)
            {
                fcMapping.CreateAttributeMapping();
            }
        }

        private void miDupAttributeMapping_Click(object sender, RoutedEventArgs e)
        {
            MappingControlContext context = ActiveContext;
            if (context == null)
            {
                return;
            }
            // Uses the custom TreeViewItem's static SelectedItem rather than
            // SourceTree.SelectedValue, so it acts on the row item that is currently selected.
            if (TreeViewItem.SelectedItem != null
                && TreeViewItem.SelectedItem.DataContext is FeaturePropertyMapping)
            {
                context.DuplicateAttributeMapping(
                    TreeViewItem.SelectedItem.DataContext as FeaturePropertyMapping);
            }
        }

        private void miRemoveAttributeMapping_Click(object sender, RoutedEventArgs e)
        {
            // The row to remove comes from TreeViewItem.SelectedItem. The owning class comes from
            // SourceTree.SelectedValue, resolved through Parent when a property row is selected.
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem == null)
            {
                return;
            }
            if (treeItem.DataContext is FeaturePropertyMapping)
            {
                if (SourceTree.SelectedValue == null)
                {
                    return;
                }
                FeatureClassMapping fcMapping = null;
                fcMapping = SourceTree.SelectedValue as FeatureClassMapping;
                if (fcMapping == null && SourceTree.SelectedValue is FeaturePropertyMapping)
                {
                    FeaturePropertyMapping property = SourceTree.SelectedValue as FeaturePropertyMapping;
                    fcMapping = property.Parent;
                }
                if (fcMapping != null)
                {
                    fcMapping.RemoveAttributeMapping(treeItem.DataContext as FeaturePropertyMapping);
                }
            }
        }

        private void miDefineAttributeMapping_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (this.ActiveContext == null)
                return;
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem == null)
            {
                return;
            }
            FeaturePropertyMapping propMapping = treeItem.DataContext as FeaturePropertyMapping;
            if (propMapping == null)
                return;
            // Merge-back support is copied from the data source just before the submenu appears,
            // and the menu items are then rebuilt from it.
            propMapping.SupportMergeBack = this.ActiveContext.DataSource.IsMergeBackSource;

            propMapping.RefreshMappingMethodsMenuItems();
        }

        private void miDirectAssignment_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem != null)
            {
                FeaturePropertyMapping propMapping = treeItem.DataContext as FeaturePropertyMapping;
                if (propMapping != null && propMapping.Source != null && propMapping.Target != null)
                {
                    // Both expressions are cleared and the mapping is resubmitted only when one of
                    // them was set. The menu state is updated either way.
                    if (propMapping.Expression != null || propMapping.TargetExpression != null)
                    {
                        propMapping.Expression = null;
                        propMapping.TargetExpression = null;
                        ActiveContext.CreatePropertyMapping(propMapping);
                    }
                    propMapping.UpdateMappingMethodsMenuItems("DirectAssignment");
                }
            }
        }

        private void miDomainTable_Click(object sender, RoutedEventArgs e)
        {
            if (this.ActiveContext == null)
                return;
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem != null)
            {
                FeaturePropertyMapping propMapping = treeItem.DataContext as FeaturePropertyMapping;
                if (propMapping != null && propMapping.Source != null && propMapping.Target != null)
                {
                    // onlyDomainTable is true, so a property that qualifies for no domain case
                    // opens no editor and is only resubmitted.
                    EditPropertyMappingMethod(propMapping, true);
                    propMapping.UpdateMappingMethodsMenuItems("DomainTable");
                }
            }
        }

        private void miExpression_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem != null)
            {
                FeaturePropertyMapping propMapping =
                    treeItem.DataContext as FeaturePropertyMapping;

                if (propMapping != null)
                {
                    // Only marks Expression as the chosen method. No editor is opened here.
                    propMapping.UpdateMappingMethodsMenuItems("Expression");
                }
            }
        }

        private void miExtractAssignmentExpression_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveContext == null) return;
            TreeViewItem treeItem = TreeViewItem.SelectedItem;
            if (treeItem == null)
            {
                return;
            }
            FeaturePropertyMapping propMapping = treeItem.DataContext as FeaturePropertyMapping;
            if (propMapping == null)
            {
                return;
            }
            if (propMapping.Source == null)
            {
                return;
            }

            // Opens the base expression editor on the parent's source class through a fresh source
            // connection. Accepted text is parsed and an empty result clears the expression; the
            // mapping is then resubmitted.
            IConnection connection = ActiveContext.DataSource.CreateOpenSourceConnection();
            string expr;
            if (EditPropertyExpression(connection, propMapping.Parent.Source,
                                       propMapping.Expression == null ? string.Empty : propMapping.Expression.ToString(),
                                       out expr))
            {
                propMapping.Expression = string.IsNullOrEmpty(expr) ? null : Expression.Parse(expr);
                ActiveContext.CreatePropertyMapping(propMapping);
            }
        }

        private void miMergeAssignmentExpression_Click(object sender, RoutedEventArgs e)
        {
            // Merge-back expressions are edited entirely by the base control.
            EditPropertyMergeBackExpress();
        }
        #endregion

        /// <summary>
        /// Edits a class mapping's filter in a modal expression editor. The source side stores it
        /// in MappingClass.Filter; forTarget stores it in MappingClass.ReverseFilter. The FDO class
        /// comes either from the target's original feature schema or from a describe-schema query
        /// on a new source connection. The filter text is converted from source to target
        /// coordinates for display and back before it is stored. Failures are pushed onto
        /// ErrorStack, and the editor and its context are always disposed.
        /// </summary>
        private void SetFeatureClassFilter(MappingControlContext context,
                                           FeatureClassMapping fcMapping,
                                           bool forTarget = false)
        {
            if (fcMapping == null || context == null)
            {
                return;
            }
            // Without a backing MappingClass there is nowhere to store a filter, so nothing opens.
            if (fcMapping.MappingClass == null)
            {
                return;
            }
            ClassDefinition fdoClass = forTarget
                                           ? SearchFdoClass(context.ActiveTarget.DataModels.OriginalFdoFeatureSchema, fcMapping.Target)
                                           : GetSourceFdoClass(context.DataSource.CreateOpenSourceConnection(),
                                                               fcMapping.Source.FeatureSchema.Name,
                                                               fcMapping.Source.QualifiedName);
            if (fdoClass == null)
            {
                return;
            }

            Form expressionEditor = null;
            ExpressionEditorContext eeContext = null;
            try
            {
                // The current filter on the chosen side seeds the editor.
                Filter filter = forTarget ? fcMapping.MappingClass.ReverseFilter : fcMapping.MappingClass.Filter;
                ExpressionEditorUI eeUI = null;
                List<ExtendedFdoClass> extFdoClasses = new List<ExtendedFdoClass>();
                #region Loading
                // The progress indicator covers only building the editor. The finally block closes
                // and disposes it even when building throws.
                ProgressIndicator indicator = new ProgressIndicator();
                indicator.Start(Properties.Resources.Loading, Properties.Resources.CreatingNewSources, 1);
                indicator.Message = string.Empty;
                try
                {
                    // Exactly one class is given to the editor. Its starting text is the current
                    // filter, or an empty string when there is none.
                    ExtendedFdoClass extFdoClass = new ExtendedFdoClass(fdoClass, filter == null ? string.Empty : filter.ToString());
                    extFdoClass.SourceName = string.Empty;
                    extFdoClasses.Add(extFdoClass);
                    // The editor's context is built on the target for merge conditions and on the
                    // data source for extract conditions.
                    eeContext = 
                        forTarget ? 
                        new ExpressionEditorContext(
                            context.ActiveTarget,
                            extFdoClasses) 
                        :
                        new ExpressionEditorContext(
                            context.DataSource,
                            extFdoClasses);

                    eeContext.UIOptions |= OptionsInterfaceType.ExpressionExtendedOptions;
                    eeContext.Purpose = ExpressionBuilderPurpose.DataFilter;
                    // An empty result is allowed so the user can clear a filter. LogicalOnly
                    // limits results to true/false expressions, as a filter needs.
                    eeContext.AllowEmptyExpressionResult = true;

                    eeContext.ExpectedResultType = ExpectedResultType.LogicalOnly;

                    eeUI = new ExpressionEditorUI(eeContext);
                    expressionEditor = eeUI;
                }
                finally
                {
                    indicator.End();
                    indicator.Dispose();
                }
                #endregion

                if (eeContext == null)
                {
                    return;
                }


                // The target side reads CoordinateSystemCode and the source side reads
                // CoordinateSystemDescription. Both stay empty when PluginManager or the matching
                // endpoint is missing.
                var srcCoordinateSystemCodeName = "";
                var tgtCoordinateSystemCodeName = "";

                if (PluginManager.Instance != null)
                {
                    if (PluginManager.Instance.ActiveTarget != null)
                    {
                        tgtCoordinateSystemCodeName = PluginManager.Instance.ActiveTarget.CoordinateSystemCode;
                    }
                    if (PluginManager.Instance.ActiveSource != null)
                    {
                        srcCoordinateSystemCodeName = PluginManager.Instance.ActiveSource.CoordinateSystemDescription;
                    }
                }

                // True only when both strings are non-blank and differ under exact, case-sensitive
                // comparison. If the two strings are equal, no conversion is done.
                var bothCoordSys = !string.IsNullOrWhiteSpace(tgtCoordinateSystemCodeName) && !string.IsNullOrWhiteSpace(srcCoordinateSystemCodeName) && !tgtCoordinateSystemCodeName.Equals(srcCoordinateSystemCodeName);

                if (eeUI != null)
                {
                    foreach (ExtendedFdoClass classItem in eeContext.ExtendedFdoClasses)
                    {
                        if (!string.IsNullOrWhiteSpace(classItem.FilterValue))
                        {
                            if (bothCoordSys)
                            {
                                // Stored filter text is converted from the source to the target
                                // coordinate system before it is shown, so coordinates in the
                                // editor are in target terms.
                                eeUI.ExpressionValue = CoordSysUtil.TransformExpression(classItem.FilterValue, srcCoordinateSystemCodeName, tgtCoordinateSystemCodeName);
                            }
                            else
                            {
                                eeUI.ExpressionValue = classItem.FilterValue;
                            }
                        }
                    }
                }

                // Modal Windows Forms dialog owned by this control's WPF window. Any result other
                // than OK leaves the filter unchanged, though the finally block still disposes
                // everything.
                if (expressionEditor.ShowDialog(new Wpf32Window(Window.GetWindow(this))) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                var expressionValue = "";
                var hasSetItemValue = false;
                if (eeUI != null)
                {
                    // When the editor UI exists, its text is the result, and hasSetItemValue makes
                    // the loops below use it in place of the class's stored FilterValue.
                    expressionValue = eeUI.ExpressionValue;
                    hasSetItemValue = true;
                }

                // Converts the result back from target to source coordinates before parsing. For
                // example, with source "A" and target "B", text shown in B terms is passed as
                // (text, "B", "A").
                if (bothCoordSys)
                {
                    foreach (ExtendedFdoClass classItem in eeContext.ExtendedFdoClasses)
                    {
                        if (!string.IsNullOrWhiteSpace(classItem.FilterValue) && !hasSetItemValue)
                        {
                            classItem.FilterValue = CoordSysUtil.TransformExpression(classItem.FilterValue, tgtCoordinateSystemCodeName, srcCoordinateSystemCodeName);
                        }
                        else if (!string.IsNullOrWhiteSpace(expressionValue))
                        {
                            classItem.FilterValue = CoordSysUtil.TransformExpression(expressionValue, tgtCoordinateSystemCodeName, srcCoordinateSystemCodeName);
                        }
                    }
                }

                Filter filterValue = null;
                // Only the first class is read, since both branches break. An empty result gives a
                // null filter, which clears the condition.
                foreach (ExtendedFdoClass classItem in eeContext.ExtendedFdoClasses)
                {
                    if (!string.IsNullOrEmpty(classItem.FilterValue) && !hasSetItemValue)
                    {
                        filterValue = Filter.Parse(classItem.FilterValue);
                        break;
                    }
                    filterValue = string.IsNullOrEmpty(expressionValue) ? null : Filter.Parse(expressionValue);
                    break;
                }

                if (forTarget)
                {
                    fcMapping.MappingClass.ReverseFilter = filterValue;
                }
                else
                {
                    fcMapping.MappingClass.Filter = filterValue;
                }
                // Tells the bindings for the edited side's class image, filter text and tooltip
                // visibility to refresh.
                fcMapping.NotifyPropertyChanged(forTarget ? "TargetFeatureClassImage" : "SourceFeatureClassImage");
                fcMapping.NotifyPropertyChanged(forTarget ? "TargetFilterContent" : "SourceFilterContent");
                fcMapping.NotifyPropertyChanged(forTarget ? "TargetFilterTooltipVisibility" : "SourceFilterTooltipVisibility");
            }
            catch (System.Exception ex)
            {
                // Failures, including a parse error in the entered filter, are pushed onto
                // ErrorStack rather than shown in a box. The filter is left as it was if the
                // failure comes before the assignment.
                if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
                {
                    ErrorStack.Push(ex.Message);
                }
            }
            finally
            {
                // The editor, each ExtendedFdoClass and then the editor context are disposed on
                // every path, cancellation included.
                if (expressionEditor != null)
                    expressionEditor.Dispose();
                if (eeContext != null)
                {
                    foreach (ExtendedFdoClass extendedFdoClass in eeContext.ExtendedFdoClasses)
                        extendedFdoClass.Dispose();
                    eeContext.Dispose();
                    eeContext = null;
                }
            }
        }

        /// <summary>
        /// Finds a class by describing all schemas on the given connection. Both the schema name
        /// and the qualified class name are matched case-insensitively. Returns null for a null
        /// connection, an empty class name or no match.
        /// </summary>
        private ClassDefinition GetSourceFdoClass(IConnection connection, string featureSchemaName, string className)
        {
            if (connection == null || string.IsNullOrEmpty(className))
            {
                return null;
            }
            // The describe command and its schema collection are disposed when the method leaves,
            // including on an early return.
            using (IDescribeSchema descSchema = connection.CreateCommand(CommandType.CommandType_DescribeSchema) as IDescribeSchema)
            {
                using (FeatureSchemaCollection fsSchemas = descSchema.Execute())
                {
                    foreach (FeatureSchema fsSchema in fsSchemas)
                    {
                        if (fsSchema.Name.Equals(featureSchemaName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            foreach (ClassDefinition classDef in fsSchema.Classes)
                            {
                                if (classDef.QualifiedName.Equals(className, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return classDef;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }


        private void mSourceSchemaList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size mysize = e.NewSize;
            if (mysize.Width != double.NaN)
            {
                // The column follows the source list's width minus 37. For example, a width of 200
                // gives a column of 163.
                LeftColumnWidth = new GridLength(e.NewSize.Width - 37);
            }
        }
        private void mTargetSchemaList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size mysize = e.NewSize;
            if (mysize.Width != double.NaN)
            {
                // The column follows the target list's width minus 23. For example, a width of 200
                // gives a column of 177.
                RightColumnWidth = new GridLength(e.NewSize.Width - 23);
            }
        }

        private void OnTargetSchemaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The base control decides whether the target schema change goes ahead.
            ConfirmTargetSchemaChange(sender, e);
        }

        /// <summary>
        /// The row button's mapping only chooses the action: DomainTable opens the domain table and
        /// Expression opens the extract expression editor. Both handlers then act on
        /// TreeViewItem.SelectedItem, not on this row, and any other method does nothing.
        /// </summary>
        private void ButtonExtractMethod_Click(object sender, RoutedEventArgs e)
        {
            Button senderButton = sender as Button;
            FeaturePropertyMapping mapping = senderButton.DataContext as FeaturePropertyMapping;

            switch (mapping.GetExtractAssignMethod())
            {
                case AssignmentMethods.DomainTable:
                    miDomainTable_Click(this, null);
                    break;
                case AssignmentMethods.Expression:
                    miExtractAssignmentExpression_Click(this, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the extract button, but it reads the merge method. Expression opens the
        /// merge-back expression editor.
        /// </summary>
        private void ButtonMergeMethod_Click(object sender, RoutedEventArgs e)
        {
            Button senderButton = sender as Button;
            FeaturePropertyMapping mapping = senderButton.DataContext as FeaturePropertyMapping;

            switch (mapping.GetMergeAssignMethod())
            {
                case AssignmentMethods.DomainTable:
                    miDomainTable_Click(this, null);
                    break;
                case AssignmentMethods.Expression:
                    miMergeAssignmentExpression_Click(this, null);
                    break;
                default:
                    break;
            }
        }


        #region For Table row change color when moustover
        /// <summary>
        /// Turns on the row's hover state and its merge-button hover state. RowGrid_MouseLeave
        /// turns both off again.
        /// </summary>
        private void RowGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Grid senderGrid = sender as Grid;

            if (senderGrid == null)
                return;

            FeaturePropertyMapping mapping = senderGrid.DataContext as FeaturePropertyMapping;

            if (mapping != null)
            {
                mapping.UpdateMouseOverState(true);
                mapping.UpdateMouseOverMergeButton(true);
            }
        }

        /// <summary>
        /// Mirrors RowGrid_MouseEnter by clearing both hover states when the pointer leaves the
        /// row.
        /// </summary>
        private void RowGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Grid senderGrid = sender as Grid;

            if (senderGrid == null)
                return;

            FeaturePropertyMapping mapping = senderGrid.DataContext as FeaturePropertyMapping;

            if (mapping != null)
            {
                mapping.UpdateMouseOverState(false);
                mapping.UpdateMouseOverMergeButton(false);
            }
        }
        #endregion

    }
}
