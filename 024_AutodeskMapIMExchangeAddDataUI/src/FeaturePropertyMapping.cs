/*
 * A WPF view model for one row of an attribute-mapping grid. It pairs a source FDO property with a
 * target property and holds an optional extract expression (Expression) and merge expression
 * (TargetExpression). From these it derives the assignment method, its icons and its menu state,
 * and raises PropertyChanged for each dependent display property. Its FeatureClassMapping parent
 * supplies the source and target classes that fill AvailableSources and AvailableTargets. Those
 * lists are marked dirty and rebuilt on their next read, or at once unless the grandparent has
 * SuspendRecalculate set. Setting Target also marks sibling rows' target lists for rebuild and
 * drives the row's checkbox.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Tools;
using Autodesk.Gis.Map.Platform.ModelingService;
using JetBrains.Annotations;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Runtime;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Clone copies Source, Target, IsChecked, both expressions, Parent and the sample callback as
    /// references onto a new instance; it does not copy the other flags.
    /// </summary>
    public class FeaturePropertyMapping : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// The three names are compared case-insensitively in UpdateMappingMethodsMenuItems.
        /// ExpressionText also serves as the change-notification name for the Expression property.
        /// </summary>
        public const string DirectAssignment = "DirectAssignment";
        public const string DomainTable = "DomainTable";
        public const string ExpressionText = "Expression";
        /// <summary>
        /// Path returned by the three *ImageSource getters for whichever mapping method is checked;
        /// the unchecked ones get an empty string.
        /// </summary>
        private const string MenuItemUncheckedImageSource = "Images/menuitem_checked.ico";
        /// <summary>
        /// Static, so every row shares one Uri instance for the reverse filter icon.
        /// </summary>
        private static Uri ReverseFilterImageSourceUri = new Uri("Images/merge_expression.ico", UriKind.Relative);

        /// <summary>
        /// Nullable checkbox state; it starts false, and the IsChecked setter keeps IsCheckVisible
        /// in step with it.
        /// </summary>
        private bool? _isChecked = false;
        private bool _isEditable = true;
        private PropertyDefinition _source;

        private PropertyDefinition _target;

        private OSGeo.FDO.Expression.Expression _expression;
        private OSGeo.FDO.Expression.Expression _targetExpression;

        private bool _isCheckVisible;
        private bool _isCheckEnabled;
        private bool _isAutoMapping;
        private bool _supportMergeBack;

        private FeatureClassMapping _parent;
        /// <summary>
        /// Both dirty flags start true, so the first read of each list builds it.
        /// </summary>
        private bool _initAvailableTargets = true;
        private ObservableCollection<PropertyDefinition> _availableTargets = new ObservableCollection<PropertyDefinition>();
        private bool _initAvailableSources = true;
        private ObservableCollection<PropertyDefinition> _availableSources = new ObservableCollection<PropertyDefinition>();

        private bool _isSelected;
        /// <summary>
        /// Direct assignment starts as the checked method; the other menu flags and
        /// IsExpressionVisible stay false until one of the menu update methods runs.
        /// </summary>
        public FeaturePropertyMapping()
        {
            IsDirectAssignmentChecked = true;
        }

        /// <summary>
        /// Turning this off also clears IsChecked, which in turn hides the check through the
        /// IsChecked setter.
        /// </summary>
        public bool IsCheckEnabled
        {
            get
            {
                return _isCheckEnabled;
            }
            set
            {
                if (_isCheckEnabled != value)
                {
                    _isCheckEnabled = value;

                    if (!_isCheckEnabled)
                    {
                        IsChecked = false;
                    }

                    NotifyPropertyChanged("IsCheckEnabled");
                }
            }
        }

        public bool IsCheckVisible
        {
            get
            {
                return _isCheckVisible;
            }
            set
            {
                if (_isCheckVisible != value)
                {
                    _isCheckVisible = value;
                    NotifyPropertyChanged("IsCheckVisible");
                }
            }
        }

        /// <summary>
        /// A null (indeterminate) value counts as false for IsCheckVisible, so only a definite true
        /// shows the check.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                    IsCheckVisible = IsChecked ?? false;
                }
            }
        }

        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    NotifyPropertyChanged("IsEditable");
                }
            }
        }

        /// <summary>
        /// Raises no notification. While true, the Target setter skips refreshing sibling rows and
        /// does not auto-check the row.
        /// </summary>
        public bool IsAutoMapping
        {
            get
            {
                return _isAutoMapping;
            }
            set
            {
                _isAutoMapping = value;
            }
        }

        /// <summary>
        /// Both image visibilities are fixed at Collapsed.
        /// </summary>
        public Visibility SourceImageVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        public Visibility TargetImageVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Changes are detected by reference only. The setter refreshes both the extract and merge
        /// indicators, because both assignment methods return Undefined without a source.
        /// </summary>
        [CanBeNull]
        public PropertyDefinition Source
        {
            get
            {
                return _source;
            }
            set
            {
                if (ReferenceEquals(_source, value))
                {
                    return;
                }
                _source = value;
                NotifyPropertyChanged("Source");
                NotifyPropertyChanged("SourceName");
                NotifyPropertyChanged("SourceNameForeground");
                NotifyPropertyChanged("SourceNameFontStyle");

                OnExtractMappingChanged();
                OnMergeMappingChanged();
            }
        }

        /// <summary>
        /// Shows a placeholder text from the resources when no source is chosen, drawn in silver
        /// italic by the two properties below.
        /// </summary>
        public string SourceName
        {
            get
            {
                return _source != null ? _source.Name : Resources.NoSourceAttributeName;
            }
        }

        public Brush SourceNameForeground
        {
            get
            {
                return _source != null ? FeatureClassMapping.blackBrush : FeatureClassMapping.silverBrush;
            }
        }

        public FontStyle SourceNameFontStyle
        {
            get
            {
                return _source != null ? FontStyles.Normal : FontStyles.Italic;
            }
        }

        /// <summary>
        /// The order of steps matters: notifications, then the indicators, then the sibling lists,
        /// then the checkbox state. The checkbox state comes last because IsCheckEnabled = false
        /// also clears IsChecked.
        /// </summary>
        [CanBeNull]
        public PropertyDefinition Target
        {
            get
            {
                return _target;
            }
            set
            {
                if (ReferenceEquals(_target, value))
                {
                    return;
                }
                _target = value;
                NotifyPropertyChanged("Target");
                NotifyPropertyChanged("FilterImageVisibility");
                NotifyPropertyChanged("TargetDescription");
                NotifyPropertyChanged("TargetDescriptionForeground");
                NotifyPropertyChanged("TargetDescriptionFontStyle");
                
                OnExtractMappingChanged();
                OnMergeMappingChanged();

                // Each other row under the same parent is marked to rebuild its target list, and
                // rebuilds it at once unless recalculation is suspended.
                if (Parent != null && !_isAutoMapping)
                {
                    foreach (var property in Parent.Properties)
                    {
                        if (!ReferenceEquals(property, this))
                        {
                            property.InitAvailableTargets();
                        }
                    }
                }
                // Example: with a source already set, a manual (non-auto) target choice enables
                // the checkbox and sets IsChecked to true, which makes the check visible. A null
                // target disables the checkbox and clears it.
                if (_target != null)
                {
                    IsCheckEnabled = true;

                    if (!_isAutoMapping && _source != null)
                    {
                        IsChecked = true;
                    }
                }
                else
                {
                    IsCheckEnabled = false;
                }
            }
        }

        public string TargetDescription
        {
            get
            {
                return _target != null ? _target.Description : Resources.NoTargetAttributeName;
            }
        }

        public Brush TargetDescriptionForeground
        {
            get
            {
                return _target != null ? FeatureClassMapping.blackBrush : FeatureClassMapping.silverBrush;
            }
        }

        public FontStyle TargetDescriptionFontStyle
        {
            get
            {
                return _target != null ? FontStyles.Normal : FontStyles.Italic;
            }
        }

        [CanBeNull]
        public MappingProperty MappingProperty { get; set; }

        /// <summary>
        /// Computed on each read through the callback; with no callback the result is an empty
        /// string.
        /// </summary>
        [CanBeNull]
        public string SampleValueText
        {
            get
            {
                if (GetSampleValueCallback != null)
                {
                    return GetSampleValueCallback.Invoke();
                }
                return string.Empty;
            }
        }

        public Func<string> GetSampleValueCallback { get; set; }

        /// <summary>
        /// Rebuilt only when the dirty flag is set. Association properties of the parent's target
        /// class are excluded, and the rest are sorted by Description and then Name in the current
        /// culture, so "Diameter" comes before "Width" and equal descriptions fall back to Name.
        /// </summary>
        [NotNull]
        public ObservableCollection<PropertyDefinition> AvailableTargets
        {
            get
            {
                if (_initAvailableTargets)
                {
                    _initAvailableTargets = false;
                    ObservableCollection<PropertyDefinition> newObservableCollection;

                    if (Parent != null && Parent.Target != null)
                    {
                        var properties = Parent.Target.Properties.Cast<PropertyDefinition>()
                                               .Where(x => !(x is AssociationPropertyDefinition)).ToList();
                        properties.Sort((p1, p2) =>
                        {
                            int ret = String.Compare(p1.Description, p2.Description, StringComparison.CurrentCulture);
                            if (ret == 0)
                            {
                                return String.Compare(p1.Name, p2.Name, StringComparison.CurrentCulture);
                            }
                            else
                            {
                                return ret;
                            }
                        });
                        newObservableCollection = new ObservableCollection<PropertyDefinition>(properties);
                    }
                    else
                    {
                        newObservableCollection = new ObservableCollection<PropertyDefinition>();
                    }

                    // A new collection replaces the old one, with a notification, only when the
                    // contents differ element by element. An unchanged list keeps the same
                    // instance, so bindings are not reset.
                    if (_availableTargets == null || !_availableTargets.SequenceEqual(newObservableCollection))
                    {
                        _availableTargets = newObservableCollection;
                        NotifyPropertyChanged("AvailableTargets");
                    }
                }

                return _availableTargets;
            }
        }

        /// <summary>
        /// Unlike AvailableTargets, the same collection instance is cleared and refilled. Null
        /// entries are dropped but association properties are kept, and a notification is raised on
        /// every rebuild.
        /// </summary>
        [NotNull]
        public ObservableCollection<PropertyDefinition> AvailableSources
        {
            get
            {
                if (_initAvailableSources)
                {
                    _initAvailableSources = false;
                    _availableSources.Clear();

                    if (_parent != null && _parent.Source != null)
                    {
                        List<PropertyDefinition> properties = _parent.Source.Properties.Cast<PropertyDefinition>().ToList();
                        properties.RemoveAll(item => item == null);
                        properties.Sort((p1, p2) =>
                        {
                            int ret = String.Compare(p1.Description, p2.Description, StringComparison.CurrentCulture);
                            if (ret == 0)
                            {
                                return String.Compare(p1.Name, p2.Name, StringComparison.CurrentCulture);
                            }
                            else
                            {
                                return ret;
                            }
                        });
                        foreach (var source in properties)
                        {
                            _availableSources.Add(source);
                        }
                    }
                    NotifyPropertyChanged("AvailableSources");
                }

                return _availableSources;
            }
        }

        [NotNull]
        public string PromptText
        {
           get { return Resources.FeaturePropertyPromptText; }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old parent to the new one, so a replaced
        /// parent no longer drives this row. Both lists are then marked for rebuild.
        /// </summary>
        public FeatureClassMapping Parent
        {
            get 
            {
                return _parent;
            }
            set
            {
                if (ReferenceEquals(_parent, value))
                {
                    return;
                }
                if (_parent != null)
                {
                    _parent.PropertyChanged -= _parent_PropertyChanged;
                }
                _parent = value;
                if (_parent != null)
                {
                    _parent.PropertyChanged += _parent_PropertyChanged;
                }
                InitAvailableTargets();
                InitAvailableSources();
                if (_parent != null && _parent.Parent != null)
                {
                    // Writes the field directly from the grandparent, which bypasses the
                    // SupportMergeBack setter, so no merge-related notifications fire here.
                    _supportMergeBack = _parent.Parent.SupportMergeBack;
                }
            }
        }

        /// <summary>
        /// A change raises the names of all four merge-dependent properties so their bindings
        /// re-read them.
        /// </summary>
        public bool SupportMergeBack
        {
            get
            {
                return _supportMergeBack;
            }
            set
            {
                if (_supportMergeBack != value)
                {
                    _supportMergeBack = value;
                    NotifyPropertyChanged("IsMergeAssignmentExpressionVisible");
                    NotifyPropertyChanged("MergeAssignmentMethodClickable");
                    NotifyPropertyChanged("MergeMappingImage");
                    NotifyPropertyChanged("ReverseFilterImageVisibility");
                }
            }
        }

        /// <summary>
        /// The merge expression item appears only when merge-back is supported and the row is in
        /// expression mode.
        /// </summary>
        public bool IsMergeAssignmentExpressionVisible
        {
            get
            {
                return SupportMergeBack && IsExpressionVisible;
            }
        }

        /// <summary>
        /// The check flags below have private setters without notifications;
        /// UpdateMappingMethodsSubmenuItems raises the matching *ImageSource names afterwards.
        /// </summary>
        public bool IsDirectAssignmentChecked { get; private set; }

        public string DirectAssignmentImageSource
        {
            get { return IsDirectAssignmentChecked ? MenuItemUncheckedImageSource : ""; } 
        }

        public bool IsDomainTableChecked
        { get; private set; }

        public string DomainTableImageSource
        {
            get { return IsDomainTableChecked ? MenuItemUncheckedImageSource : ""; }
        }

        public bool IsExpressionChecked { get; private set; }

        public string ExpressionImageSource
        {
            get { return IsExpressionChecked ? MenuItemUncheckedImageSource : ""; }
        }

        public bool IsSeparatorVisible { get; private set; }
        public bool IsExpressionVisible { get; private set; }

        /// <summary>
        /// At most one flag becomes true; an unknown name leaves all three false. A null
        /// menuItemName throws, because Equals is called on it.
        /// </summary>
        public void UpdateMappingMethodsMenuItems(string menuItemName)
        {
            IsDirectAssignmentChecked = menuItemName.Equals(DirectAssignment, StringComparison.InvariantCultureIgnoreCase);
            IsDomainTableChecked = menuItemName.Equals(DomainTable, StringComparison.InvariantCultureIgnoreCase);
            IsExpressionChecked = menuItemName.Equals(ExpressionText, StringComparison.InvariantCultureIgnoreCase);
            UpdateMappingMethodsSubmenuItems();
        }

        /// <summary>
        /// Derives the checked method from the current state: a domain mapping gives Domain Table,
        /// no expressions give Direct Assignment, and any expression gives Expression.
        /// </summary>
        public void RefreshMappingMethodsMenuItems()
        {
            IsDirectAssignmentChecked = false;
            IsDomainTableChecked = false;
            IsExpressionChecked = false;

            if (IsDomainMapping())
            {
                IsDomainTableChecked = true;
            }
            else
            {
                if (Expression == null && TargetExpression == null)
                    IsDirectAssignmentChecked = true;
                else
                    IsExpressionChecked = true;
            }
            UpdateMappingMethodsSubmenuItems();
        }

        /// <summary>
        /// The separator and the expression items are shown only in expression mode. All affected
        /// names are raised together after the flags are set.
        /// </summary>
        private void UpdateMappingMethodsSubmenuItems()
        {
            IsSeparatorVisible = false;
            IsExpressionVisible = false;

            if (IsExpressionChecked)
            {
                IsSeparatorVisible = true;
                IsExpressionVisible = true;
            }

            NotifyPropertyChanged("DirectAssignmentImageSource");
            NotifyPropertyChanged("DomainTableImageSource");
            NotifyPropertyChanged("ExpressionImageSource");
            NotifyPropertyChanged("IsSeparatorVisible");
            NotifyPropertyChanged("IsExpressionVisible");
            NotifyPropertyChanged("IsMergeAssignmentExpressionVisible");
        }

        /// <summary>
        /// Sets the dirty flag, then reads the property to rebuild the list at once when a
        /// grandparent exists and is not suspended. Otherwise the rebuild waits for the next read.
        /// </summary>
        private void InitAvailableTargets()
        {
            _initAvailableTargets = true;
            if (_parent != null && _parent.Parent != null && !(_parent.Parent.SuspendRecalculate))
            {
                var ignored = AvailableTargets;
            }
        }

        private void InitAvailableSources()
        {
            _initAvailableSources = true;
            if (_parent != null && _parent.Parent != null && !(_parent.Parent.SuspendRecalculate))
            {
                var ignored = AvailableSources;
            }
        }

        /// <summary>
        /// The Target name is taken from a lambda through ReflectionUtilities rather than a
        /// literal. When the parent's target class changes, the list is rebuilt and a Target no
        /// longer in it is cleared, which also disables the checkbox.
        /// </summary>
        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, ReflectionUtilities.GetPropertyName((FeatureClassMapping featureClassMapping)=> featureClassMapping.Target)))
            {
                InitAvailableTargets();
                if (Target != null && !AvailableTargets.Contains(Target))
                {
                    Target = null;
                }
            }
            // Reading AvailableTargets applies any rebuild left pending while recalculation was
            // suspended; if the flag is already false the read does nothing. The source list is
            // not touched here.
            if (string.Equals(e.PropertyName, "SuspendRecalculate"))
            {
                var ignored = AvailableTargets;
            }
        }

        /// <summary>
        /// The extract expression. Together with TargetExpression it decides which assignment
        /// method is reported.
        /// </summary>
        public OSGeo.FDO.Expression.Expression Expression
        {
            get
            {
                return _expression;
            }
            set
            {
                if (ReferenceEquals(_expression, value))
                {
                    return;
                }
                _expression = value;
                NotifyPropertyChanged(ExpressionText);

                OnExtractMappingChanged();
                OnMergeMappingChanged();
            }
        }

        /// <summary>
        /// The merge (reverse) expression. It is read by GetMergeAssignMethod and by
        /// IsDomainMapping(true).
        /// </summary>
        public OSGeo.FDO.Expression.Expression TargetExpression
        {
            get
            {
                return _targetExpression;
            }
            set
            {
                if (ReferenceEquals(_targetExpression, value))
                {
                    return;
                }
                _targetExpression = value;
                NotifyPropertyChanged("TargetExpression");
                OnExtractMappingChanged();
                OnMergeMappingChanged();
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the icon's layout space when no target is set.
        /// </summary>
        public Visibility FilterImageVisibility
        {
            get
            {
                return Target != null ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Visible only with a target, merge-back support on the grandparent, and a mapping that is
        /// not a domain mapping.
        /// </summary>
        public Visibility ReverseFilterImageVisibility
        {
            get
            {
                return Target != null && Parent.Parent.SupportMergeBack && !IsDomainMapping() ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Per-row and settable, unlike the shared reverse filter Uri.
        /// </summary>
        private Uri _filterImageSource = new Uri("Images/calculation.ico", UriKind.Relative);
        public Uri FilterImageSource
        {
            get
            {
                return _filterImageSource;
            }
            set
            {
                _filterImageSource = value;
                NotifyPropertyChanged("FilterImageSource");
            }
        }

        public Uri ReverseFilterImageSource
        {
            get
            {
                return ReverseFilterImageSourceUri;
            }
        }

        /// <summary>
        /// Domain Table and Expression switch to an "edit" icon while the mouse is over the
        /// extraction button. Undefined gives an empty path.
        /// </summary>
        public string ExtractMappingImage
        {
            get
            {
                switch (GetExtractAssignMethod())
                {
                    case AssignmentMethods.DirectAssignment:
                        return "Images/assign_by_direct_equality.ico";
                    case AssignmentMethods.DomainTable:
                        if (isMouseOverExtractionButton)
                        {
                            return "Images/edit_domain_table.ico";
                        }
                        else
                        {
                            return "Images/assign_by_domain_table.ico";
                        }
                    case AssignmentMethods.Expression:
                        if (isMouseOverExtractionButton)
                        {
                            return "Images/edit_extract_expression.ico";
                        }
                        else
                        {
                            return "Images/extract_expression.ico";
                        }
                    default:
                        return string.Empty;
                }
            }
        }

        public bool IsExtractDomainTableDefined
        {
            get
            {
                return AssignmentMethods.DomainTable == GetExtractAssignMethod();
            }
        }

        /// <summary>
        /// True only for Domain Table or Expression; Undefined and Direct Assignment are not
        /// clickable.
        /// </summary>
        public bool ExtractAssignmentMethodClickable
        {
            get
            {
                switch (GetExtractAssignMethod())
                {
                    case AssignmentMethods.Undefined:
                    case AssignmentMethods.DirectAssignment:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public bool MergeAssignmentMethodClickable
        {
            get
            {
                switch (GetMergeAssignMethod())
                {
                    case AssignmentMethods.Undefined:
                    case AssignmentMethods.DirectAssignment:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public bool IsExtractExpressionDefined
        {
            get
            {
                return AssignmentMethods.Expression == GetExtractAssignMethod();
            }
        }

        /// <summary>
        /// Mirrors ExtractMappingImage, but uses the merge button's hover flag and the merge icons.
        /// </summary>
        public string MergeMappingImage
        {
            get
            {
                switch (GetMergeAssignMethod())
                {
                    case AssignmentMethods.DirectAssignment:
                        return "Images/assign_by_direct_equality.ico";
                    case AssignmentMethods.DomainTable:
                        if (isMouseOverMergeButton)
                        {
                            return "Images/edit_domain_table.ico";
                        }
                        else
                        {
                            return "Images/assign_by_domain_table.ico";
                        }
                    case AssignmentMethods.Expression:
                        if (isMouseOverMergeButton)
                        {
                            return "Images/edit_merge_expression.ico";
                        }
                        else
                        {
                            return "Images/merge_expression.ico";
                        }
                    default:
                        return string.Empty;
                }
            }
        }

        public bool IsMergeExpressionDefined
        {
            get
            {
                return AssignmentMethods.Expression == GetMergeAssignMethod();
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The checks run in order: a missing source or target gives Undefined, a merge expression
        /// alone gives Undefined, no expressions give Direct Assignment, and otherwise the result
        /// is Expression or Domain Table. Example: with both ends set, Expression set and
        /// TargetExpression null, a target with no domain and not named MODEL_NAME fails
        /// IsDomainMapping, so the result is Expression.
        /// </summary>
        internal AssignmentMethods GetExtractAssignMethod()
        {
            if (Target == null || Source == null)
            {
                return AssignmentMethods.Undefined;
            }
            if (_expression == null && _targetExpression != null)
            {
                return AssignmentMethods.Undefined;
            }
            if (_expression == null && _targetExpression == null)
            {
                return AssignmentMethods.DirectAssignment;
            }
            if (!IsDomainMapping())
            {
                return AssignmentMethods.Expression;
            }
            return AssignmentMethods.DomainTable;
        }

        /// <summary>
        /// The grandparent must support merge-back before anything else is checked. An extract
        /// expression alone still counts as a merge Domain Table when the extract expression is a
        /// domain mapping; otherwise it is Undefined. When a merge expression exists,
        /// IsDomainMapping(true) judges that expression instead.
        /// </summary>
        internal AssignmentMethods GetMergeAssignMethod()
        {
            if (!_parent.Parent.SupportMergeBack)
            {
                return AssignmentMethods.Undefined;
            }
            if (_source == null || _target == null)
            {
                return AssignmentMethods.Undefined;
            }
            if (_targetExpression == null && _expression != null)
            {
                return IsDomainMapping() ? AssignmentMethods.DomainTable : AssignmentMethods.Undefined;
            }
            if (_targetExpression == null && _expression == null)
            {
                return AssignmentMethods.DirectAssignment;
            }
            if (!IsDomainMapping(true))
            {
                return AssignmentMethods.Expression;
            }
            return AssignmentMethods.DomainTable;
        }

        /// <summary>
        /// With either end missing the result is false; otherwise the decision is made at the end,
        /// from the provider, the domain, the property name and the expression.
        /// </summary>
        private bool IsDomainMapping(bool checkMergeExpression = false)
        {
            if (_source == null || _target == null)
            {
                return false;
            }

            // A null provider name gives false; otherwise the name is compared with a fixed
            // provider string.
            bool isDesign360 = _parent.Parent.DataSource.ConnectionInfo.ProviderName == null ? false: _parent.Parent.DataSource.ConnectionInfo.ProviderName.Equals("Autodesk.DesignService");
            bool isIndicatorSource = false;

            if (isDesign360)
            {
                string sourceName = _source == null ? string.Empty : _source.Name;

                // On that provider, these three source names count as a domain mapping whatever
                // the domain or the expression is.
                if (sourceName.Equals("colorindex") || sourceName.Equals("lineweight") || sourceName.Equals("linetype"))
                {
                    isIndicatorSource = true;
                }
            }

            Domain domain = null;

            // The value domain comes from the active plugin target, looked up by target class name
            // and attribute name; it stays null if either is missing.
            if (Parent != null && Parent.Target != null && Target != null)
            {
                domain = PluginManager.Instance.ActiveTarget.GetAttributeValueDomain(Parent.Target.Name, Target.Name);
            }

            string propertyName = Target.Name;
            // For an FDO connection, the name is mapped back to its original through the class in
            // the IndustryModelSchema schema, then trimmed after the last dot, so "A.B.MODEL_NAME"
            // becomes "MODEL_NAME".
            IConnection conn = _parent.Parent.ActiveTarget.Connection as IConnection;
            if (conn != null)
            {
                var classDefinition = conn.SchemaCollection["IndustryModelSchema"].ClassCollection.FindItem(_parent.Target.Name);
                propertyName = classDefinition.GetOriginalPropertyName(propertyName);
                if (propertyName.Contains("."))
                {
                    propertyName = propertyName.Substring(propertyName.LastIndexOf(".") + 1);
                }
            }

            RangeTableUtil rangeTableUtil = new RangeTableUtil();
            // checkMergeExpression picks whether TargetExpression or Expression is parsed as a
            // range table; a null expression is passed as an empty string.
            bool isMappingByRangeTable = rangeTableUtil.ReadExpression(checkMergeExpression ? _targetExpression == null ? string.Empty : _targetExpression.ToString() : _expression == null ? string.Empty : _expression.ToString());

            // The final decision: indicator sources give true, a target with no domain and not
            // named MODEL_NAME gives false, and all other cases return the range table result.
            if (isDesign360 && isIndicatorSource)
            {
                return true;
            }
            else if (domain == null && !(propertyName.Equals("MODEL_NAME", StringComparison.InvariantCultureIgnoreCase)))
            {
                return false;
            }
            else
            {
                return isMappingByRangeTable;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot make the call fail.
        /// </summary>
        private void NotifyPropertyChanged(String name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// These hover flags only choose between the normal and the "edit" icons.
        /// </summary>
        private bool isMouseOverExtractionButton;
        private bool isMouseOverMergeButton;
        
        /// <summary>
        /// Returns early when the state is unchanged, so hover events do not raise repeated
        /// notifications.
        /// </summary>
        public void UpdateMouseOverMergeButton(bool over)
        {
            if (isMouseOverMergeButton == over)
            {
                return;
            }
            isMouseOverMergeButton = over;
            NotifyPropertyChanged("MergeMappingImage");
        }

        public void UpdateMouseOverState(bool over)
        {
            if (isMouseOverExtractionButton == over)
            {
                return;
            }
            isMouseOverExtractionButton = over;
            NotifyPropertyChanged("ExtractMappingImage");
        }

        /// <summary>
        /// Any change to the source, the target or either expression raises this group and the
        /// merge group below, since both methods depend on all four.
        /// </summary>
        private void OnExtractMappingChanged()
        {
            NotifyPropertyChanged("ExtractMappingImage");
            NotifyPropertyChanged("IsExtractDomainTableDefined");
            NotifyPropertyChanged("IsExtractExpressionDefined");
            NotifyPropertyChanged("ExtractAssignmentMethodClickable");
        }

        private void OnMergeMappingChanged()
        {
            NotifyPropertyChanged("MergeMappingImage");
            NotifyPropertyChanged("IsMergeExpressionDefined");
            NotifyPropertyChanged("MergeAssignmentMethodClickable");
        }

        /// <summary>
        /// The initializer runs the setters in the listed order. Target, with Parent still null,
        /// skips the sibling refresh and sets IsChecked true when a source exists, and the copied
        /// IsChecked then overwrites it. Parent comes next, and _supportMergeBack is written last,
        /// so it overrides the value the Parent setter took from the grandparent.
        /// </summary>
        public object Clone()
        {
            return new FeaturePropertyMapping
            {
                Source = Source,
                Target = Target,
                IsChecked = IsChecked,
                Expression = Expression,
                TargetExpression = TargetExpression,
                Parent = Parent,
                GetSampleValueCallback = GetSampleValueCallback,
                _supportMergeBack = _supportMergeBack
            };
        }

        /// <summary>
        /// A plain auto-property with no change notification; Clone does not copy it.
        /// </summary>
        public bool Duplicated { get; set; }
    }
}
