/* References
 *  ViewModel for FeatureClassConfigurationViewModel
 */

using System.ComponentModel;
using System.Collections.ObjectModel;
using Autodesk.Gis.Publish.Model;
using Autodesk.Gis.Publish.Res;
using OSGeo.FDO.Common;
using OSGeo.FDO.Expression;
using System.Linq;
using System.Collections.Generic;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    #region FCConfigurationViewModel
    /// <summary>
    /// View model for feature class configuration
    /// </summary>
    public class FeatureClassConfigurationViewModel : PublishReconfigurableItemViewModel
    {
        /// <summary>
        /// Records a schema that the filter referred to by its OriginalName, together with the
        /// feature classes locked inside it, so that UnlockDWG can find and re-enable them when the
        /// filter changes.
        /// </summary>
        private class LockedSchema
        {
            public string OriginalName
            {
                get;
                private set;
            }
            /// <summary>
            /// Filled by LockElement when an identifier names a schema, and walked by UnlockDWG
            /// through UnlockSchema.
            /// </summary>
            public List<LockedFeatureClass> FCes
            {
                get;
                private set;
            }

            public LockedSchema(string originalName)
            {
                OriginalName = originalName;
                FCes = new List<LockedFeatureClass>();
            }
        }
        /// <summary>
        /// Records a feature class by its OriginalName, together with the OriginalName of each of
        /// its properties that the filter locked.
        /// </summary>
        private class LockedFeatureClass
        {
            public string OriginalName
            {
                get;
                private set;
            }
            public List<string> Properties
            {
                get;
                private set;
            }

            public LockedFeatureClass(string originalName)
            {
                OriginalName = originalName;
                Properties = new List<string>();
            }
        }

        #region Private members

        /// <summary>
        /// Holds one view model per item of the bound model collection, kept in the same order, so
        /// the indices in collection-change events can be applied to it directly.
        /// </summary>
        private readonly ObservableCollection<PropertyConfigurationViewModel> mProperties;
        /// <summary>
        /// The view sees this wrapper, which reflects every change to mProperties; it is created
        /// once, so bindings to it stay valid when the configuration is swapped.
        /// </summary>
        private readonly ReadOnlyObservableCollection<PropertyConfigurationViewModel> mReadonlyProperties;
        private FeatureClassPublishConfiguration mConfiguration;
        /// <summary>
        /// Changed only through the BindedPropertyCollection setter, which detaches the handlers
        /// and disposes the view models built for the previous collection before it attaches the
        /// new one.
        /// </summary>
        private ObservableCollection<PropertyPublishConfiguration> mBindedPropertyCollection;
        private string mFilter;
        /// <summary>
        /// A null value means the enabled properties disagree with the class's own IsShown; see
        /// RefreshIsBranchSelected.
        /// </summary>
        private bool? mIsBranchSelected = null;

        #endregion
        #region Lock members

        /// <summary>
        /// These three lists are the only record of what the current filter locked: schemas of the
        /// parent DWG, classes of the parent schema, and properties of this class. ResetLock
        /// re-enables everything in them before it applies a new filter.
        /// </summary>
        private readonly List<LockedSchema> lockedSchemas = new List<LockedSchema>();
        private readonly List<LockedFeatureClass> lockedFCes = new List<LockedFeatureClass>();
        private readonly List<string> lockedProperties = new List<string>();

        #endregion

        #region Publish formats

        /// <summary>
        /// Pack URIs that WPF resolves against the images compiled into this UI assembly;
        /// FilterIcon chooses between the two.
        /// </summary>
        public static string FILTER_YES_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/Filter_Yes.ico";
        public static string FILTER_NO_ICON = "pack://application:,,,/Autodesk.Gis.Publish.UI;component/Images/Filter_No.png";
        /// <summary>
        /// These are localized resource strings; FilterTooltip chooses between them.
        /// </summary>
        public static string FILTER_YES_TOOLTIP = Resources.PublishUI_Filter_Yes;
        public static string FILTER_NO_TOOLTIP = Resources.PublishUI_Filter_No;

        #endregion Publish formats

        #region constructors and initialization

        /// <summary>
        /// Constructs a <see cref="FeatureClassConfigurationViewModel"/> wrapping a <see cref="FeatureClassPublishConfiguration"/>
        /// </summary>
        /// <param name="config"></param>
        public FeatureClassConfigurationViewModel(FeatureClassPublishConfiguration config)
            : base(config)
        {
            // The collection must exist before the Configuration setter runs, because that setter
            // fills it through BindedPropertyCollection.
            mProperties = new ObservableCollection<PropertyConfigurationViewModel>();
            mReadonlyProperties = new ReadOnlyObservableCollection<PropertyConfigurationViewModel>(mProperties);
            // Going through the setter rather than the field subscribes to the model, builds the
            // property view models and applies the filter's locks.
            Configuration = config;
        }
        /// <summary>
        /// Does nothing in this type.
        /// </summary>
        public override void Dispose()
        {
            // no op
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FeatureClassConfigurationViewModel()
        {
            Dispose();
        }

        #endregion
        #region properties

        /// <summary>
        /// Returns the view model of the schema who owns this feature class, if any
        /// </summary>
        public SchemaConfigurationViewModel ParentSchema
        {
            // The owning schema view model sets this. While it is null, a filter can only lock
            // properties of this class, because LockElement cannot reach other schemas or classes.
            get;
            internal set;
        }


        /// <summary>
        /// Gets or sets the wrapped configuration
        /// </summary>
        public FeatureClassPublishConfiguration Configuration
        {
            get
            {
                return mConfiguration;
            }
            set
            {
                // The same instance needs no rebinding, and returning here also avoids re-running
                // the filter locks.
                if (mConfiguration == value)
                {
                    return;
                }

                if (mConfiguration != null)
                {
                    // The old model is detached first so it no longer drives this view model;
                    // setting the collection to null disposes the property view models built for
                    // it.
                    mConfiguration.PropertyChanged -= mConfiguration_PropertyChanged;
                    BindedPropertyCollection = null;
                }

                mConfiguration = value;

                // A feature class whose schema's OriginalName is "MapIM" is forced to shown and
                // disabled, so the user cannot toggle it.
                if (mConfiguration != null && mConfiguration.ParentSchema.OriginalName == "MapIM")
                {
                    IsShown = true;
                    IsEnabled = false;
                }
                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged += mConfiguration_PropertyChanged;
                    // Binding creates a property view model for each model property; Filter is
                    // applied after this step.
                    BindedPropertyCollection = mConfiguration.PropertyConfigurationCollection;
                }
                // Runs Filter through the setter, which rebuilds the locks; this comes after the
                // property view models are built, because the locks are looked up among them. If
                // the configuration is null the setter's try block throws and the catch blocks
                // skip the configuration and set ErrorMessage.
                Filter = mConfiguration == null ? null : mConfiguration.Filter;
            }
        }

        // gets the add/remove collection change events from the parent feature class even though it doesn't occur that often
        // it's just as efficient as adding and removing handlers during this view model's construction
        private void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyname = e.PropertyName;
            // Model changes are matched by name using ordinal comparison against the property
            // names the model raises.
            if (string.Equals(propertyname, "PropertyConfigurationCollection", System.StringComparison.Ordinal))
            {
                // When the whole collection is replaced, the view models are rebound: the old ones
                // are disposed and new ones are built.
                BindedPropertyCollection = mConfiguration.PropertyConfigurationCollection;
            }
            else if (string.Equals(propertyname, "Filter", System.StringComparison.Ordinal))
            {
                // Routing the change through the Filter setter re-applies the locks; if the value
                // is unchanged, the setter returns at once.
                Filter = mConfiguration.Filter;
            }
            else if (string.Equals(propertyname, "IsShown", System.StringComparison.Ordinal))
            {
                // The class's own visibility is one side of the comparison in
                // RefreshIsBranchSelected.
                RefreshIsBranchSelected();
            }
        }

        private ObservableCollection<PropertyPublishConfiguration> BindedPropertyCollection
        {
            set
            {
                if (mBindedPropertyCollection == value)
                {
                    return;
                }
                if (mBindedPropertyCollection != null)
                {
                    mBindedPropertyCollection.CollectionChanged -= PropertyConfigurationCollection_CollectionChanged;

                    // The items are copied before Clear so that each old view model can still be
                    // detached and disposed after the view has dropped it.
                    List<PropertyConfigurationViewModel> viewModels = new List<PropertyConfigurationViewModel>();
                    viewModels.AddRange(mProperties);
                    mProperties.Clear();
                    foreach (var p in viewModels)
                    {
                        // Clearing the parent stops a disposed view model from pushing IsShown up
                        // into this class or its schema.
                        p.ParentFeatureClass = null;
                        p.PropertyChanged -= PropertyViewModel_PropertyChanged;
                        p.Dispose();
                    }
                }

                mBindedPropertyCollection = value;

                if (mBindedPropertyCollection != null)
                {
                    // Each new view model gets this object as its parent, so that showing a
                    // property also shows this class and its schema.
                    foreach (var p in mBindedPropertyCollection)
                    {
                        PropertyConfigurationViewModel viewModel = new PropertyConfigurationViewModel(p)
                        {
                            ParentFeatureClass = this
                        };
                        viewModel.PropertyChanged += new PropertyChangedEventHandler(PropertyViewModel_PropertyChanged);
                        mProperties.Add(viewModel);
                    }
                    // Subscribing only after the initial items are added keeps them from being
                    // added a second time through CollectionChanged.
                    mBindedPropertyCollection.CollectionChanged += PropertyConfigurationCollection_CollectionChanged;
                }

                // With an empty or null collection and a non-null Configuration, the branch state
                // becomes the class's own IsShown.
                RefreshIsBranchSelected();
            }
        }

        private void PropertyConfigurationCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A Reset event carries no item lists, so everything is rebuilt from the current
            // contents of the bound collection.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                List<PropertyConfigurationViewModel> viewModels = new List<PropertyConfigurationViewModel>();
                viewModels.AddRange(mProperties);
                mProperties.Clear();
                foreach (var p in viewModels)
                {
                    p.ParentFeatureClass = null;
                    p.PropertyChanged -= PropertyViewModel_PropertyChanged;
                    p.Dispose();
                }
                foreach (var newP in mBindedPropertyCollection)
                {
                    PropertyConfigurationViewModel viewModel = new PropertyConfigurationViewModel(newP)
                    {
                        ParentFeatureClass = this
                    };
                    viewModel.PropertyChanged += new PropertyChangedEventHandler(PropertyViewModel_PropertyChanged);
                    mProperties.Add(viewModel);
                }
            }
            else
            {
                if (e.OldItems != null)
                {
                    // Each old item is removed at the same OldStartingIndex because the later
                    // items shift down after each removal. For example, removing two items that
                    // start at index 3 removes index 3 twice. For a Move, the item is removed here
                    // and re-inserted below.
                    foreach (var oldItem in e.OldItems)
                    {
                        PropertyPublishConfiguration propConfig = (PropertyPublishConfiguration)oldItem;
                        PropertyConfigurationViewModel viewModel = mProperties[e.OldStartingIndex];
                        mProperties.RemoveAt(e.OldStartingIndex);
                        viewModel.PropertyChanged -= PropertyViewModel_PropertyChanged;
                        viewModel.Dispose();
                    }
                }
                if (e.NewItems != null)
                {
                    // New items go in one after another from NewStartingIndex. For example, two
                    // items added at index 1 land at indices 1 and 2, matching the model's order.
                    int insertionIndex = e.NewStartingIndex;
                    foreach (var newItem in e.NewItems)
                    {
                        PropertyConfigurationViewModel newPropertyViewModel = new PropertyConfigurationViewModel((PropertyPublishConfiguration)newItem);
                        newPropertyViewModel.ParentFeatureClass = this;
                        newPropertyViewModel.PropertyChanged += PropertyViewModel_PropertyChanged;
                        mProperties.Insert(insertionIndex, newPropertyViewModel);
                        insertionIndex += 1;
                    }
                }
                // Adding or removing properties can change which enabled properties disagree with
                // the class.
                RefreshIsBranchSelected();
            }
        }

        private void PropertyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyname = e.PropertyName;
            var propertyConfigVM = sender as PropertyConfigurationViewModel;

            if (string.Equals(propertyname, "ErrorMessage", System.StringComparison.Ordinal) && propertyConfigVM != null)
            {
                // An error from any child property becomes this class's ErrorMessage, so the most
                // recent child error is the one shown.
                ErrorMessage = propertyConfigVM.ErrorMessage;
            }
            else if (string.Equals(propertyname, "IsShown", System.StringComparison.Ordinal) && propertyConfigVM != null)
            {
                // One property changing visibility can turn the branch state into the partial
                // (null) state or out of it.
                RefreshIsBranchSelected();
            }
        }

        /// <summary>
        /// Gets the configuration view models corresponding to the wrapped feature classes' properties
        /// </summary>
        public ReadOnlyObservableCollection<PropertyConfigurationViewModel> PropertyConfigurationCollection
        {
            get
            {
                return mReadonlyProperties;
            }
        }

        /// <summary>
        /// Gets or sets the filter of the binded feature class
        /// </summary>
        public string Filter
        {
            get
            {
                return mFilter;
            }
            set
            {
                // Ordinal equality treats two nulls as equal but null and "" as different, so
                // changing from null to empty still re-runs ResetLock.
                if (System.String.Equals(mFilter, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                // The field is stored before the model is written. If the model echoes a "Filter"
                // change back to this class, the equality check above returns early instead of
                // recursing.
                mFilter = value;
                try
                {
                    // Locks are applied before the model receives the filter. If an identifier
                    // cannot be resolved, ResetLock throws ArgumentException and the model is
                    // never given that filter.
                    ResetLock(mFilter);
                    mConfiguration.Filter = mFilter;
                    FirePropertyChanged("Filter");
                    FirePropertyChanged("FilterIcon");
                    FirePropertyChanged("FilterTooltip");
                }
                catch (System.ArgumentException ex)
                {
                    // On failure, the model's filter is cleared to empty and the exception text is
                    // placed in the localized error message.
                    if (mConfiguration != null)
                    {
                        mConfiguration.Filter = string.Empty;
                    }
                    ErrorMessage = System.String.Format(Resources.ErrorMessage_FailToSetFilter, ex.Message);
                }
                catch (Exception ex)
                {
                    if (mConfiguration != null)
                    {
                        mConfiguration.Filter = string.Empty;
                    }

                    ErrorMessage = System.String.Format(Resources.ErrorMessage_FailToSetFilter, ex.Message);
                }
            }
        }

        #region View-Used Only Properties

        /// <summary>
        /// Gets the physical path of the filter visual notifier
        /// </summary>
        public string FilterIcon
        {
            get
            {
                // Both null and empty count as having no filter.
                if (System.String.IsNullOrEmpty(Filter))
                    return FILTER_NO_ICON;
                return FILTER_YES_ICON;
            }
        }
        /// <summary>
        /// Gets the tooltip of the filter visual notifier
        /// </summary>
        public string FilterTooltip
        {
            get
            {
                if (System.String.IsNullOrEmpty(Filter))
                    return FILTER_NO_TOOLTIP;
                return FILTER_YES_TOOLTIP;
            }
        }

        /// <summary>
        /// Gets whether all child elements are selected (true) or unselected (false) or their partial selected (null)
        /// </summary>
        public bool? IsBranchSelected
        {
            get
            {
                return mIsBranchSelected;
            }
        }

        private void RefreshIsBranchSelected()
        {
            // The value stays null (partial) when there is no configuration to compare against.
            bool? newValue = null;
            if (Configuration != null)
            {
                bool isSelected = Configuration.IsShown;
                // Only enabled properties are counted, so disabled ones (ID properties, locked or
                // "MapIM" items) never make the branch partial. For example, with the class shown,
                // two enabled properties shown gives true, but one hidden gives null. With no
                // enabled properties, the value is the class's own state.
                if (!PropertyConfigurationCollection.Where(p => p.IsEnabled).Any(p => isSelected != p.IsShown))
                {
                    newValue = isSelected;
                }
                else
                {
                    newValue = null;
                }
            }

            // The change is raised only on a real change; null equals null here.
            if (mIsBranchSelected == newValue)
            {
                return;
            }

            mIsBranchSelected = newValue;
            FirePropertyChanged("IsBranchSelected");
        }

        #endregion View-Used Only Properties

        /// <summary>
        /// Visibility cascades downward to the editable properties and upward to the owning
        /// schema's configuration.
        /// </summary>
        public override bool IsShown
        {
            get
            {
                return base.IsShown;
            }
            set
            {
                base.IsShown = value;
                foreach (var p in mProperties)
                {
                    // Disabled properties and ID properties keep their state; this protects filter
                    // locks and forced ID visibility.
                    if (p.IsEnabled && !p.IsIDProperty)
                    {
                        p.IsShown = value;
                    }
                }

                var schemaConfigVM = ParentSchema;
                if (schemaConfigVM != null)
                {
                    var schemaConfig = schemaConfigVM.Configuration;
                    if (schemaConfig != null)
                    {
                        // Showing a class always shows its schema. Hiding it hides the schema only
                        // when every class in the schema configuration is now hidden. For example,
                        // with A shown and B hidden, hiding A hides the schema.
                        if (value)
                        {
                            schemaConfig.IsShown = true;
                        }
                        else if (schemaConfig.FeatureClassConfigurationCollection.All(fc => !fc.IsShown))
                        {
                            schemaConfig.IsShown = false;
                        }
                    }
                }
            }
        }

        #endregion
        #region Lock feature

        private void ResetLock(string filter)
        {
            // The locks of the previous filter are undone first, at each level (this class's
            // properties, the parent schema's classes, the DWG's schemas), and the lists are
            // cleared. Only then is the new filter parsed and each identifier locked.
            UnlockFC(this, lockedProperties);
            SchemaConfigurationViewModel schemaConfigVM = ParentSchema;
            if (schemaConfigVM != null)
            {
                UnlockSchema(schemaConfigVM, lockedFCes);
                DWGConfigurationViewModel dwgConfigVM = schemaConfigVM.ParentDWG;
                if (dwgConfigVM != null)
                {
                    UnlockDWG(dwgConfigVM, lockedSchemas);
                }
            }
            lockedProperties.Clear();
            lockedFCes.Clear();
            lockedSchemas.Clear();
            // Each identifier's Scope parts are followed by its Name, unless the Name already
            // appears among them.
            var idents = FilterParseExtension.GetIdentifiers(filter);
            foreach (var ident in idents)
            {
                List<string> parts = new List<string>(ident.Scope);
                if (!parts.Contains(ident.Name))
                {
                    parts.Add(ident.Name);
                }
                // An identifier that yields no parts has nothing to lock and is skipped.
                if (parts.Count == 0)
                {
                    continue;
                }
                // The property part is the first part matching a property Name of this class, and
                // otherwise the last part. For example, [S, F, P] with no local match gives
                // property P, class F and schema S; [P] gives P on this class only.
                int propIndex = GetPropertyPart(parts);
                if (propIndex == -1)
                {
                    propIndex = parts.Count - 1;
                }
                string schemaName = null;
                string fcName = null;
                string propName = parts[propIndex];
                if (propIndex > 0)
                {
                    fcName = parts[propIndex - 1];
                }
                if (propIndex > 1)
                {
                    schemaName = parts[propIndex - 2];
                }
                LockElement(schemaName, fcName, propName);
            }
        }

        /// <summary>
        /// The match is on the current Name, not the OriginalName, using ordinal comparison; the
        /// result is -1 when no part matches.
        /// </summary>
        private int GetPropertyPart(List<string> parts)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                string part = parts[i];
                if (PropertyConfigurationCollection.Any(p => System.String.Equals(p.Name, part, System.StringComparison.Ordinal)))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Properties are found by OriginalName, because the lock lists store original names while
        /// the lookup at lock time uses Name. ID properties stay disabled. IsShown is not reverted,
        /// so a property that was unlocked stays shown.
        /// </summary>
        private void UnlockFC(FeatureClassConfigurationViewModel viewModel, IEnumerable<string> originalProperties)
        {
            // set enable state to unlock for properties
            foreach (string propOriginalName in originalProperties)
            {
                foreach (PropertyConfigurationViewModel propVM in viewModel.PropertyConfigurationCollection)
                {
                    if (System.String.Equals(propOriginalName, propVM.OriginalName, System.StringComparison.Ordinal) && !propVM.IsIDProperty)
                    {
                        propVM.IsEnabled = true;
                    }
                }
            }
        }

        // unlock the locked elements
        private void UnlockSchema(SchemaConfigurationViewModel viewModel,
            IEnumerable<LockedFeatureClass> fces)
        {
            // set enable state to unlock for feature classes and their properties
            foreach (LockedFeatureClass fc in fces)
            {
                // Every class of the schema whose OriginalName matches is handled: its recorded
                // properties are re-enabled first, then the class itself.
                string fcOriginalName = fc.OriginalName;
                foreach (FeatureClassConfigurationViewModel fcConfigVM in viewModel.FeatureClassConfigurationCollection)
                {
                    if (System.String.Equals(fcOriginalName, fcConfigVM.OriginalName, System.StringComparison.Ordinal))
                    {
                        UnlockFC(fcConfigVM, fc.Properties);
                        fcConfigVM.IsEnabled = true;
                    }
                }
            }
        }
        private void UnlockDWG(DWGConfigurationViewModel viewModel, IEnumerable<LockedSchema> schemas)
        {
            // For each recorded schema, the schemas of the DWG view model with a matching
            // OriginalName have their nested classes unlocked and are then enabled.
            string schemaOriginalName;
            // set enable state to unlock for schemas
            foreach (LockedSchema schema in schemas)
            {
                schemaOriginalName = schema.OriginalName;
                foreach (SchemaConfigurationViewModel schemaVM in viewModel.SchemaConfigurationCollection)
                {
                    if (System.String.Equals(schemaOriginalName, schemaVM.OriginalName, System.StringComparison.Ordinal))
                    {
                        UnlockSchema(schemaVM, schema.FCes);
                        schemaVM.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The schema is resolved only when a name was given and both the parent schema and the DWG
        /// exist; any other identifier falls back to this class's own schema and class. Failed
        /// lookups throw ArgumentException, which the Filter setter catches.
        /// </summary>
        private void LockElement(string schemaName, string featureClassName, string propertyName)
        {
            // if no feature class name specified, only the property will be locked
            // no other feature class is checked
            SchemaConfigurationViewModel schemaConfigVM = ParentSchema;
            SchemaConfigurationViewModel lockedSchemaVM = null;
            if (!System.String.IsNullOrEmpty(schemaName) && schemaConfigVM != null)
            {
                DWGConfigurationViewModel dwgConfigVM = schemaConfigVM.ParentDWG;
                if (dwgConfigVM != null)
                {
                    lockedSchemaVM = LockSchema(dwgConfigVM, schemaName);
                }
            }
            List<LockedFeatureClass> lockFCes;
            if (lockedSchemaVM != null)
            {
                var lockSchemaOriginalName = lockedSchemaVM.OriginalName;
                // Reusing an existing LockedSchema keeps one record per schema, so several
                // identifiers in the same schema share its class list.
                var lockSchema = lockedSchemas.FirstOrDefault(lockedSchema => System.String.Equals(lockSchemaOriginalName, lockedSchema.OriginalName, System.StringComparison.Ordinal));
                if (lockSchema == null)
                {
                    lockSchema = new LockedSchema(lockSchemaOriginalName);
                    lockedSchemas.Add(lockSchema);
                }
                lockFCes = lockSchema.FCes;
            }
            else
            {
                // Without a resolved schema, classes are looked up in the parent schema; if that
                // is null, the class name is ignored.
                lockedSchemaVM = schemaConfigVM;
                lockFCes = lockedFCes;
            }
            
            FeatureClassConfigurationViewModel lockedFCVM = null;
            if (!System.String.IsNullOrEmpty(featureClassName) && lockedSchemaVM != null)
            {
                lockedFCVM = LockFeatureClass(lockedSchemaVM, featureClassName);
            }
            List<string> lockProperties;
            if (lockedFCVM != null)
            {
                var lockFCOriginalName = lockedFCVM.OriginalName;
                var lockFC =
                    lockFCes.FirstOrDefault(
                        lockedFC => System.String.Equals(lockFCOriginalName, lockedFC.OriginalName, System.StringComparison.Ordinal));
                // Reusing an existing LockedFeatureClass keeps one record per class, so a later
                // unlock visits each class once.
                if (lockFC == null)
                {
                    lockFC = new LockedFeatureClass(lockFCOriginalName);
                    lockFCes.Add(lockFC);
                }
                lockProperties = lockFC.Properties;
            }
            else
            {
                // Without a named class, the property is looked up on this class and recorded in
                // lockedProperties.
                lockedFCVM = this;
                lockProperties = lockedProperties;
            }
            if (!System.String.IsNullOrEmpty(propertyName))
            {
                PropertyConfigurationViewModel lockedPropVM = LockProperty(lockedFCVM, propertyName);
                string lockPropertyName = lockedPropVM.OriginalName;
                // Duplicate names are skipped so that a property named twice in the filter is
                // recorded once.
                if (!lockProperties.Contains(lockPropertyName))
                {
                    lockProperties.Add(lockPropertyName);
                }
            }
        }

        /// <summary>
        /// Locks the first property whose Name matches by forcing it shown and disabled. Its
        /// IsShown setter also shows the parent class and schema configurations. When no property
        /// matches, ArgumentException is thrown with the localized message.
        /// </summary>
        private PropertyConfigurationViewModel LockProperty(FeatureClassConfigurationViewModel viewModel, string propertyNewName)
        {
            foreach (PropertyConfigurationViewModel propVM in viewModel.PropertyConfigurationCollection)
            {
                if (System.String.Equals(propVM.Name, propertyNewName, System.StringComparison.Ordinal))
                {
                    propVM.IsShown = true;
                    propVM.IsEnabled = false;
                    return propVM;
                }
            }
            throw new System.ArgumentException(System.String.Format(Resources.ErrorMessage_NoLockProperty, propertyNewName));
        }

        /// <summary>
        /// Same pattern one level up: the first class in the schema whose Name matches is forced
        /// shown and disabled, and otherwise ArgumentException is thrown.
        /// </summary>
        private FeatureClassConfigurationViewModel LockFeatureClass(SchemaConfigurationViewModel viewModel, string featureClassNewName)
        {
            foreach (FeatureClassConfigurationViewModel fcVM in viewModel.FeatureClassConfigurationCollection)
            {
                if (System.String.Equals(fcVM.Name, featureClassNewName, System.StringComparison.Ordinal))
                {
                    fcVM.IsShown = true;
                    fcVM.IsEnabled = false;
                    return fcVM;
                }
            }
            throw new System.ArgumentException(System.String.Format(Resources.ErrorMessage_NoLockFC, featureClassNewName));
        }

        /// <summary>
        /// Same pattern for schemas within the DWG view model: the first match by Name is forced
        /// shown and disabled, and otherwise ArgumentException is thrown.
        /// </summary>
        private SchemaConfigurationViewModel LockSchema(DWGConfigurationViewModel viewModel, string schemaNewName)
        {
            foreach (SchemaConfigurationViewModel schemaVM in viewModel.SchemaConfigurationCollection)
            {
                if (System.String.Equals(schemaVM.Name, schemaNewName, System.StringComparison.Ordinal))
                {
                    schemaVM.IsShown = true;
                    schemaVM.IsEnabled = false;
                    return schemaVM;
                }
            }
            throw new System.ArgumentException(System.String.Format(Resources.ErrorMessage_NoLockSchema, schemaNewName));
        }

        #endregion Lock feature
    }
    #endregion

}
