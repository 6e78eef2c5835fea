using Autodesk.Gis.UI.ExpressionEditor;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.CustomControls;
using Autodesk.Map.IM.Exchange.AddData.UI.Framework;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using JetBrains.Annotations;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Expression = OSGeo.FDO.Expression.Expression;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Base mapping control that keeps one MappingControlContext per data source and swaps the
    /// bound context when PluginManager changes the active source or target.
    /// </summary>
    public abstract class DefaultUIMappingControl : UserControl, IDisposable
    {
        #region Fields
        private Dictionary<IAddDataSource, MappingControlContext> _contexts;

        private MappingControlContext _activeContext;
        private IAddDataTarget _activeTarget;

        /// <summary>
        /// Used to determine whether data context is changing.
        /// When initialize mapping control, the data context should be set,
        /// while the context has not been initialized, the programmer cannot access to
        /// the data context.
        /// </summary>
        protected bool dataContextIsChanging = false;

        /// <summary>
        /// Used to determine whether a target schema selection change should be confirmed.
        /// </summary>
        protected bool handleTargetSchemaSelection = true;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the active context.
        /// </summary>
        public MappingControlContext ActiveContext
        {
            get { return _activeContext; }
        }

        /// <summary>
        /// Gets current value mapping control element.
        /// </summary>
        protected IPropertyMappingControl ValueMappingControl
        {
            get
            {
                // Both getters read _activeContext without a null check, so call them only while a
                // context is active.
                if (_activeContext.DataSource != null && _activeContext.DataSourcePlugin.MappingImp != null)
                {
                    return _activeContext.DataSourcePlugin.MappingImp.ValueMappingControl;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets current type mapping control element.
        /// </summary>
        protected IPropertyMappingControl TypeMappingControl
        {
            get
            {
                if (_activeContext.DataSource != null && _activeContext.DataSourcePlugin.MappingImp != null)
                {
                    return _activeContext.DataSourcePlugin.MappingImp.TypeMappingControl;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets if the ui should ignore the CheckBox Changing
        /// </summary>
        protected bool IgnoreCheckBoxChange { get; set; }

        #endregion Properties


        #region Initialize
        /// <summary>
        /// Initializes the instance of the <see cref="T:DefaultUIMappingControl"/> class.
        /// </summary>
        protected void Initialize()
        {
            // Must be called before use: it creates the context map and subscribes to
            // PluginManager events, which Dispose later removes.
            _activeTarget = PluginManager.Instance.ActiveTarget;
            _contexts = new Dictionary<IAddDataSource, MappingControlContext>();
            PluginManager.Instance.ActiveSourceChanged += Instance_ActiveSourceChanged;
            PluginManager.Instance.ActiveTargetChanged += Instance_ActiveTargetChanged;
        }

        #endregion Initialize

        public void Dispose()
        {
            PluginManager.Instance.ActiveSourceChanged -= Instance_ActiveSourceChanged;
            PluginManager.Instance.ActiveTargetChanged -= Instance_ActiveTargetChanged;
        }

        #region Event Handlers
        private void Instance_ActiveTargetChanged(object sender, ActiveTargetChangedArgs e)
        {
            _activeTarget = e.NewValue;
            // Every context, not just the active one, follows the new target, so switching sources
            // later uses the right target.
            foreach (MappingControlContext context in _contexts.Values)
            {
                context.ActiveTarget = _activeTarget;
            }
        }
        /// <summary>
        /// Handles the ActiveSourceChanged event of the Instance control in PluginManager.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ActiveSourceChangedArgs"/> instance containing the event data.</param>
        private void Instance_ActiveSourceChanged(object sender, ActiveSourceChangedArgs e)
        {
            MappingControlContext newContext = null;
            // A source without a registered context resolves to null, which clears the binding.
            if (e.NewValue != null && _contexts.Keys.Contains(e.NewValue))
            {
                newContext = _contexts[e.NewValue];
            }

            if (!object.ReferenceEquals(newContext, _activeContext))
            {
                MappingControlContext oldContext = _activeContext;
                _activeContext = newContext;

                // Setting the context to null first forces the bindings to refresh even when the
                // new context is an instance already bound. The old context is deactivated only
                // after the new one is in place.
                SetDataContext(null);
                SetDataContext(_activeContext);

                if (oldContext != null)
                {
                    oldContext.Deactivate();
                }
            }
            
        }
        #endregion Event Handlers

        #region Protected Abstract Methods

        /// <summary>
        /// Initializes the context of the Mapping Control.
        /// </summary>
        /// <returns>Context of the Mapping Control.</returns>
        protected abstract MappingControlContext CreateMappingControlContext();

        /// <summary>
        /// Sets the data context of the this instance.
        /// </summary>
        /// <param name="context">The context.</param>
        protected abstract void SetDataContext(MappingControlContext context);

        /// <summary>
        /// Gets the tree that shows the source classes.
        /// </summary>
        /// <returns>The source tree.</returns>
        protected abstract CustomControls.TreeView GetSourceTree();
        #endregion Protected Abstract Methods

        #region Protected Methods

        /// <summary>
        /// Resets the class against the class mapping.
        /// </summary>
        /// <param name="fcMapping">The feature class mapping.</param>
        protected void ResetClassMapping([NotNull]FeatureClassMapping fcMapping)
        {
            // Property mappings are cleared before the class mapping is removed, and the dirty
            // flag is reset last, so the reset is not reported as a pending change.
            foreach (FeaturePropertyMapping pMapping in fcMapping.Properties)
            {
                ResetPropertyMapping(pMapping);
            }

            _activeContext.RemoveClassMapping(fcMapping, true);
            fcMapping.IsMappingDirty = false;
        }

        /// <summary>
        /// Resets the singel property against the property mapping.
        /// </summary>
        /// <param name="pMapping">The property mapping.</param>
        protected void ResetPropertyMapping([NotNull]FeaturePropertyMapping pMapping)
        {
            _activeContext.RemovePropertyMapping(pMapping);
            pMapping.Expression = null;
            pMapping.Target = null;
        }

        

        #endregion Protected Methods

        #region Public Methoeds
        /// <summary>
        /// Gets the data sources.
        /// </summary>
        /// <value>The data sources.</value>
        public IList<IAddDataSource> DataSources
        {
            get
            {
                List<IAddDataSource> result = new List<IAddDataSource>();
                // Returns a new list, so callers can change it without touching the registered
                // sources.
                foreach (var item in _contexts.Keys)
                {
                    result.Add(item);
                }
                return result;
            }
        }

        /// <summary>
        /// Adds the data sources to the configuration editor.
        /// </summary>
        /// <param name="sources">The sources.</param>
        public void AddDataSources(ICollection<IAddDataSource> sources)
        {
            foreach (var source in sources)
            {
                // Sources already registered keep their existing context and mappings; duplicates
                // are ignored.
                if (!_contexts.Keys.Contains(source))
                {
                    MappingControlContext context = CreateMappingControlContext();
                    context.ActiveTarget = _activeTarget;
                    context.DataSource = source;
                    _contexts.Add(source, context);
                }
            }
        }

        /// <summary>
        /// Removes the data sources from the configuration editor.
        /// </summary>
        /// <param name="sources">The sources.</param>
        public void RemoveDataSources(ICollection<IAddDataSource> sources = null)
        {
            // A null argument removes every source. The data context is rebound only if the active
            // context was among the removed ones.
            MappingControlContext oldContext = _activeContext;

            if (sources != null)
            {
                MappingControlContext context;
                foreach (var source in sources)
                {
                    if (_contexts.Keys.Contains(source))
                    {
                        context = _contexts[source];

                        if (object.ReferenceEquals(context, _activeContext))
                        {
                            _activeContext = null;
                        }

                        _contexts.Remove(source);
                    }
                }
            }
            else
            {
                _contexts.Clear();
                _activeContext = null;
            }

            if (!object.ReferenceEquals(oldContext, _activeContext))
            {
                SetDataContext(_activeContext);
            }

        }
        #endregion Public Methoeds


        #region Public  Methoeds

        
        #endregion Public Methoeds
        #region Helper Methoeds

        /// <summary>
        /// Whether sets the CheckBox status of  the SourceTreeItem against the FeatureClassMapping.
        /// </summary>
        /// <param name="cMapping">The FeatureClassMapping.</param>
        /// <param name="isChecked">The CheckBox status of the SourceTreeItem.</param>
        protected void SetCheckBoxStatus(
            FeatureClassMapping cMapping,
            bool? isChecked = null)
        {
            //If FeatureClassmapping == null, no need do anything!
            if (cMapping == null)
                return;

            System.Windows.Controls.TreeViewItem childItem;
            CheckBox cb;
            // Compares by reference against the root items only, so nested mappings are not found.
            // The search stops early if the container has not been generated or has no check box.
            foreach (FeatureClassMapping child in GetSourceTree().Items)
            {
                if (object.ReferenceEquals(child, cMapping))
                {
                    childItem = this.GetSourceTree().ItemContainerGenerator.ContainerFromItem(child) as System.Windows.Controls.TreeViewItem;
                    if (childItem == null)
                    {
                        break;
                    }
                    cb = this.GetCheckBox(childItem);
                    if (cb == null)
                    {
                        break;
                    }

                    cb.IsChecked = isChecked;
                    break;
                }
            }
        }

        /// <summary>
        /// Whether sets the status of every CheckBox against the status and the relatived data context.
        /// </summary>
        /// <param name="item">The relatived data context.</param>
        /// <param name="isChecked">The status of the CheckBox.</param>
        protected void SetCheckBoxStatus(System.Windows.Controls.TreeViewItem item, bool isChecked)
        {
            if (IgnoreCheckBoxChange)
            {
                return;
            }
            // Only expanded items have generated child containers; UpdateLayout forces their
            // generation before ContainerFromIndex is called. Collapsed items are left unchanged.
            if (item != null && item.HasItems && item.IsExpanded)
            {
                item.UpdateLayout();
                for (int i = 0; i < item.Items.Count; i++)
                {
                    System.Windows.Controls.TreeViewItem childItem =
                        item.ItemContainerGenerator.ContainerFromIndex(i) as Autodesk.Map.IM.Exchange.AddData.UI.CustomControls.TreeViewItem;
                    if (childItem != null)
                    {
                        CheckBox cb = GetCheckBox(childItem);
                        if (cb != null)
                        {
                            cb.IsChecked = isChecked;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets the CheckBox against the DependencyObject.
        /// </summary>
        /// <param name="element">retrieve from the DependencyObject.</param>
        /// <returns>The CheckBox.</returns>
        protected CheckBox GetCheckBox(DependencyObject element)
        {
            if (element is CheckBox)
            {
                CheckBox cb = element as CheckBox;
                // Matches only a check box named "PART_CheckBox", ignoring case; other check boxes
                // stop the search down that branch. The visual tree is searched depth-first.
                if (string.Compare(cb.Name, "PART_CheckBox", true) == 0)
                {
                    return cb;
                }
            }
            else if (element is FrameworkElement)
            {
                int count = VisualTreeHelper.GetChildrenCount(element);
                CheckBox cb = null;
                for (int i = 0; i < count; i++)
                {
                    cb = GetCheckBox(VisualTreeHelper.GetChild(element, i));
                    if (cb != null)
                    {
                        return cb;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Avoid unexpected alter of TargetSchema.
        /// If data mapping count *IS NOT* zero, an confirmation message will show for alter TargetSchema.
        /// </summary>
        protected void ConfirmTargetSchemaChange(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null || cmb.SelectedIndex == -1)
                return;
            MappingControlContext context = cmb.DataContext as MappingControlContext;
            if (context == null)
                return;

            // While the data context is switching, the selection is forced back to the context's
            // schema, so rebinding never changes the schema.
            if (dataContextIsChanging)
            {
                if (!ReferenceEquals(cmb.SelectedItem, context.CurrentTargetSchema))
                {
                    cmb.SelectedItem = context.CurrentTargetSchema;
                }
                return;
            }

            // The first selection (nothing removed), or the re-entry caused by the revert below,
            // is accepted without a prompt. The flag is then re-armed.
            if (!handleTargetSchemaSelection ||
                 e.RemovedItems.Count < 1)
            {
                context.CurrentTargetSchema = cmb.SelectedItem as FeatureSchema;
                handleTargetSchemaSelection = true;
                return;
            }

            bool isMapped = false;
            // A prompt is needed only if some class mapping has both a source and a target.
            if (context.MappingClasses != null)
            {
                foreach (FeatureClassMapping childMapping in context.MappingClasses)
                {
                    if (childMapping.Source != null && childMapping.Target != null)
                    {
                        isMapped = true;
                        break;
                    }
                }
            }

            if (isMapped)
            {
                MessageBoxResult result = MessageBox.Show(
                    Properties.Resources.AddDataProfileCancelConfirmation,
                    Properties.Resources.AddDataProfileCancelConfirmTitle,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    // Setting SelectedItem raises this handler again; clearing the flag makes that
                    // nested call accept the old schema silently.
                    handleTargetSchemaSelection = false;
                    cmb.SelectedItem = e.RemovedItems[0];
                    return;
                }
            }
            context.CurrentTargetSchema = cmb.SelectedItem as FeatureSchema;
        }

        /// <summary>
        /// Edits the property expression.
        /// </summary>
        /// <param name="connection">The active connection HANDLE.</param>
        /// <param name="classDef">The class definition HANDLE.</param>
        /// <param name="fdoExpression">The FDO expression.</param>
        /// <param name="expression">The output expression.</param>
        /// <returns>True if the output expression is modified; otherwise false.</returns>
        protected bool EditPropertyExpression(
            IConnection connection,
            ClassDefinition classDef,
            string fdoExpression,
            out string expression)
        {
            // On cancel, or on an empty result, the output stays an empty string.
            expression = string.Empty;

            if (connection == null || classDef == null)
            {
                return false;
            }

            try
            {
                if (!string.IsNullOrEmpty(fdoExpression))
                {
                    Expression exp = Expression.Parse(fdoExpression);
                    // A saved function expression is dropped if the connection does not list the
                    // function; any parse error also drops the saved value. The editor then opens
                    // empty rather than failing.
                    if (exp.ExpressionType == ExpressionItemType.Function)
                    {
                        Function func = exp as Function;
                        if (func != null)
                        {
                            bool validFunc = false;
                            foreach (FunctionDefinition funcDef in connection.ExpressionCapabilities.Functions)
                            {
                                if (funcDef.Name.Equals(func.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    validFunc = true;
                                    break;
                                }
                            }

                            if (!validFunc)
                            {
                                fdoExpression = string.Empty;
                            }
                        }
                        else
                        {
                            fdoExpression = string.Empty;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                fdoExpression = string.Empty;
            }

            ExpressionEditorContext expContext = new ExpressionEditorContext(classDef.QualifiedName, connection);
            expContext.Purpose = ExpressionBuilderPurpose.Filter;
            expContext.ExpectedResultType = ExpectedResultType.Logical;
            expContext.UIOptions |= OptionsInterfaceType.GroupByInterface | OptionsInterfaceType.AggregateInterface;

            ExpressionEditorUI expEditor = new ExpressionEditorUI(expContext);
            if (!string.IsNullOrEmpty(fdoExpression))
            {
                expEditor.ExpressionValue = fdoExpression;
            }

            if (expEditor.ShowDialog(new Wpf32Window(Window.GetWindow(this))) == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(expEditor.ExpressionValue))
                {
                    expression = expEditor.ExpressionValue;
                }
                // Returns true on OK even when the editor value is empty, so the caller can clear
                // an existing expression.
                return true;
            }
            return false;

        }

        /// <summary>
        /// Searches the class against the FeatureSchema.
        /// </summary>
        /// <param name="schema">The FeatureSchema.</param>
        /// <param name="clsDef">The ClassDefinition (in any FDO Schema).</param>
        /// <returns>The class of the schema with the same name, or null if there is none.</returns>
        protected ClassDefinition SearchFdoClass(FeatureSchema schema, ClassDefinition clsDef)
        {
          
            if (schema == null || clsDef == null)
                return null;

            foreach (ClassDefinition classDef in schema.Classes)
            {
                // Classes are matched by name only, ignoring case and the schema.
                if (clsDef.Name.Equals(classDef.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return classDef;
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for edit featureProperty mapping.
        /// </summary>
        protected void EditPropertyMergeBackExpress()
        {
            if (ActiveContext == null)
                return;
            Autodesk.Map.IM.Exchange.AddData.UI.CustomControls.TreeViewItem selectedItem = Autodesk.Map.IM.Exchange.AddData.UI.CustomControls.TreeViewItem.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            FeaturePropertyMapping pMapping = selectedItem.DataContext as FeaturePropertyMapping;
            if (pMapping == null)
            {
                return;
            }

            if (pMapping.Target == null)
            {
                return;
            }


            // ActiveTarget is assumed to be set whenever ActiveContext exists.
            IConnection connection = ActiveContext.ActiveTarget.Connection;
            ClassDefinition classDef = SearchFdoClass(ActiveContext.ActiveTarget.DataModels.OriginalFdoFeatureSchema, pMapping.Parent.Target);
            if (classDef != null)
            {
                string expression = string.Empty;
                if (EditPropertyExpression(connection, classDef, pMapping.TargetExpression == null ? string.Empty : pMapping.TargetExpression.ToString(), out expression))
                {
                    // An empty result clears TargetExpression to null instead of storing an empty
                    // expression.
                    pMapping.TargetExpression = string.IsNullOrEmpty(expression) ? null : Expression.Parse(expression);
                    ActiveContext.CreatePropertyMapping(pMapping, false);
                }
            }
        }

        #endregion Helper Methoeds
    }
}
