/*
 * Keeps the view state of one source-to-target feature class mapping row in a mapping editor and
 * raises change notifications for the bound UI. The parent MappingControlContext supplies the
 * source and target schemas, the data source, the active target and the other mappings. Changing
 * Source, Target or Parent, or certain parent properties, marks the lazily built Properties and
 * AvailableTargets lists for rebuild. The next read of those properties does the rebuild, and the
 * parent's SuspendRecalculate flag decides whether that read happens at once or is put off. Under
 * one exchange option, a target that another mapping has picked is taken out of this mapping's
 * target list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Tools;
using JetBrains.Annotations;
using OSGeo.FDO.Schema;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// View data model for the feature class mapping editing control.
    /// </summary>
    public class FeatureClassMapping : INotifyPropertyChanged, ICloneable
    {
        /// <summary>Exchange option bit that allows one-to-many feature class mapping.</summary>
        private const int ExchangeOption1toMany = 32;

        #region Source Property

        /// <summary>
        /// Backing field for Source; null means no source class has been picked yet, which the
        /// display properties below show with a placeholder name.
        /// </summary>
        private ClassDefinition _source;

        /// <summary>
        /// Both check-box properties are constant, so the row's check box is always visible and
        /// enabled.
        /// </summary>
        public bool IsCheckEnabled
        {
            get { return true; }
        }

        public bool IsCheckVisible
        {
            get { return true; }
        }

        /// <summary>The state of display grid item checkbox.</summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // IsChecked is tri-state, and SyncChecked treats null as a mixed state that it
                // does not push down to the attribute mappings.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>Whether the target Feature Class control is enabled.</summary>
        public bool IsEditable
        {
            get { return _isEditable; }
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
        /// The user specified class level mapping dirty flag
        /// </summary>
        /// <remarks>
        /// This flag is for data exchange dirty flag evaluation only.
        /// In the case that the user specified a target class for this feature class mapping, 
        /// we set this flag to true. Thus the user can be prompted to save the dirty mapping when closing the mapping editor.
        /// </remarks>
        public bool IsMappingDirty { get; set; }

        /// <summary>To indicate whether the Feature Class mapping item expanded</summary>
        public bool IsExpanded
        {
            // This setter raises no PropertyChanged, so callers that change it must notify
            // "IsExpanded" themselves, as CreateAttributeMapping does.
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        /// <summary>To indicate whether this FC mapping is a duplicated one.</summary>
        public bool Duplicated { get; set; }

        /// <summary>The source map feature class maps to.</summary>
        [CanBeNull]
        public ClassDefinition Source
        {
            get { return _source; }
            set
            {
                // Reference equality, not value equality, decides whether anything changed, so
                // assigning the same instance again does not rebuild the property or target lists.
                if (ReferenceEquals(_source, value))
                {
                    return;
                }
                _source = value;

                //we need smart calculation on AvaialbleTargets when the source changed.
                InitProperties();
                // The attribute mappings are marked for rebuild before these notifications go out,
                // so a binding that reacts to Source and reads Properties already sees the new
                // source's properties.
                NotifyPropertyChanged("Source");
                NotifyPropertyChanged("SourceImageVisibility");
                NotifyPropertyChanged("SourceName");
                NotifyPropertyChanged("SourceNameForeground");
                NotifyPropertyChanged("SourceNameFontStyle");
                // The target list depends on the source's geometry types, so it is rebuilt last,
                // after the source-related notifications have gone out.
                InitAvailableTargets();
            }
        }

        #endregion

        #region UI helper properties

        /// <summary>
        /// Whether the feature is selected in UI
        /// </summary>
        /// <remarks>
        /// If more than one rows are selected, the selected Featurelass Mapping's IsSelected property is True.
        /// When select a row, both the row's Checked property and IsSelected property are True. 
        /// </remarks>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>Display name for source feature class</summary>
        public string SourceName
        {
            get
            {
                // With no source, the name comes from a resource string, so the bound text is
                // never null.
                if (_source != null)
                {
                    return _source.Name;
                }
                else
                {
                    return Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.NoSourceClassName;
                }
            }
        }

        /// <summary>Whether to display Feature Class icon in UI.</summary>
        public Visibility SourceImageVisibility
        {
            get
            {
                // The icon is collapsed both when there is no source and when the source has an
                // empty name.
                if (ReferenceEquals(null, Source) || String.IsNullOrEmpty(Source.Name))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shared static brushes give every row the same black text for a picked class and silver
        /// text for the "none" placeholder.
        /// </summary>
        internal static readonly SolidColorBrush blackBrush = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        internal static readonly SolidColorBrush silverBrush = new SolidColorBrush(Color.FromRgb(192, 192, 192));

        /// <summary>Whether the source display name shows as Normal or Italic.</summary>
        public FontStyle SourceNameFontStyle
        {
            get
            {
                // Italic marks the placeholder shown when no source is set; the font and brush
                // properties below follow the same null test.
                if (Source != null)
                    return FontStyles.Normal;
                else
                    return FontStyles.Italic;
            }
        }

        /// <summary>Color of the source display name.</summary>
        public Brush SourceNameForeground
        {
            get
            {
                if (Source != null)
                    return blackBrush;
                else
                    return silverBrush;
            }
        }

        #endregion

        #region Target Property

        /// <summary>
        /// Backing field for Target; null means the row has no target, and the setter unchecks the
        /// row in that case.
        /// </summary>
        private ClassDefinition _target;

        /// <summary>The target feature class which source maps to.</summary>
        [CanBeNull]
        public ClassDefinition Target
        {
            get
            {
                return _target;
            }
            set
            {
                // Assigning the same instance returns early, so the row is not marked dirty and
                // other mappings are not recalculated.
                if (ReferenceEquals(_target, value))
                {
                    return;
                }
                _target = value;
                // Any real change, including clearing the target, marks the mapping dirty.
                IsMappingDirty = true;

                if (_target == null) //uncheck the row
                {
                    IsChecked = false;
                }

                //recalculate available targets for other FC mappings
                int exchangeOptions = 0;
                int option1toMany = 0;
                // The option check runs only when the context has an active target and a data
                // source and no recalculation is already pending. Once RecalculateAvailableTargets
                // is set, later target changes skip straight to the notifications.
                if (_parent != null &&
                    _parent.ActiveTarget != null &&
                    _parent.DataSource != null &&
                    !_parent.RecalculateAvailableTargets)
                {
                    exchangeOptions = _parent.ActiveTarget.GetExchangeOptions(_parent.DataSource);
                    // Masks the single option bit: for example, options 40 give 40 & 32 = 32, so
                    // the one-to-many path runs, while options 8 give 0 and nothing is
                    // recalculated.
                    option1toMany = exchangeOptions & ExchangeOption1toMany;
                    if (option1toMany == ExchangeOption1toMany)
                    {
                        // While the parent suspends recalculation, setting the pending flag puts
                        // the work off until _parent_PropertyChanged sees SuspendRecalculate
                        // change. Zeroing option1toMany also skips this row's own refresh at the
                        // end of the setter.
                        if (_parent.SuspendRecalculate)
                        {
                            //user set a variable number of FC mapping. Postpone the calculation process until the mapping is finished.
                            option1toMany = 0;
                            _parent.RecalculateAvailableTargets = true;
                        }
                        else //do the recalculation immediatelly
                        {
                            foreach (var map in _parent.MappingClasses)
                            {
                                // Only the other rows that still have no target are refreshed,
                                // since their lists may now gain or lose the class this row took
                                // or released.
                                if (!ReferenceEquals(map, this) &&
                                    map.Target == null)
                                {
                                    map.InitAvailableTargets();
                                }
                            } //END FOR
                        } //END IF
                    }
                }
                //END for recalcualte existing feature class mappings

                NotifyPropertyChanged("Target");
                // The display properties derived from Target are notified one by one so each bound
                // element re-reads its value.
                NotifyPropertyChanged("TargetImageVisibility");
                NotifyPropertyChanged("TargetDescription");
                NotifyPropertyChanged("TargetDescriptionForeground");
                NotifyPropertyChanged("TargetDescriptionFontStyle");

                //notify the UI that our AvailableTargets is changed
                if (option1toMany == ExchangeOption1toMany)
                {
                    // Reached only when the option bit was set and recalculation was not put off,
                    // so this row's own list is rebuilt to reflect the new target.
                    InitAvailableTargets();
                }
            }
        }

        /// <summary>Whether to display Target Feature Class icon in UI.</summary>
        public Visibility TargetImageVisibility
        {
            get
            {
                if (ReferenceEquals(null, Target) || String.IsNullOrEmpty(Target.Description))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>Target Desription to display in UI.</summary>
        public string TargetDescription
        {
            get
            {
                if (_target != null)
                {
                    return _target.Description;
                }
                else
                {
                    return Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.NoTargetClassName;
                }
            }
        }

        /// <summary>Whether the target feature class description shows as Normal or Italic.</summary>
        public FontStyle TargetDescriptionFontStyle
        {
            get
            {
                if (Target != null)
                    return FontStyles.Normal;
                else
                    return FontStyles.Italic;
            }
        }

        /// <summary>Color of the target feature class description.</summary>
        public Brush TargetDescriptionForeground
        {
            get
            {
                if (Target != null)
                    return blackBrush;
                else
                    return silverBrush;
            }
        }

        /// <summary>
        /// Read-only collection that is refreshed in place on the first read after
        /// InitAvailableTargets or construction. Bound list controls keep the same instance and get
        /// per-item add and remove notifications.
        /// </summary>
        [NotNull]
        public ObservableCollection<ClassDefinition> AvailableTargets
        {
            get
            {
                if (_initAvailableTargets)
                {
                    // The flag is cleared before any other work, so a read with no parent or
                    // schema still counts as done and leaves the list as it is (or emptied, as
                    // below) until the next InitAvailableTargets.
                    _initAvailableTargets = false;

                    // Without a chosen target, the list is emptied and the merge below simply
                    // appends every allowed class. With a target, the existing items are kept and
                    // merged, so the selected item is not removed and re-added when it is still
                    // allowed.
                    if (_target == null)
                    {
                        _availableTargets.Clear();
                    }
                    if (_parent != null &&
                        _parent.CurrentTargetSchema != null &&
                        _parent.CurrentTargetSchema.Classes != null)
                    {
                        // Keeps only target-schema classes whose geometry fits this row's source.
                        // A null source matches nothing here, since IsGeometryTypeCompatible
                        // returns false when only one side is null.
                        List<ClassDefinition> allowedTargets = _parent.CurrentTargetSchema.Classes
                            .Cast<ClassDefinition>()
                            .Where(targetFeatureClass => IsGeometryTypeCompatible(this.Source, targetFeatureClass))
                            .ToList();

                        #region recalculate the available targets

                        //test if multiple to 1 or multiple to many feature mapping is allowed
                        if (_parent.ActiveTarget != null &&
                        _parent.DataSource != null &&
                            (!_parent.DataSource.Is1ToManyFeatureMappingAllowed && !_parent.DataSource.IsManyTo1FeatureMappingAllowed))
                        {

                            //recalculate available targets for other FC mappings
                            int exchangeOptions = _parent.ActiveTarget.GetExchangeOptions(_parent.DataSource);
                            int option1toMany = exchangeOptions & ExchangeOption1toMany;
                            // Classes already used as targets by other rows are removed only when
                            // the data source allows neither one-to-many nor many-to-one mapping
                            // and the exchange options carry bit 32.
                            if (option1toMany == ExchangeOption1toMany)
                            {
                                foreach (var map in _parent.MappingClasses)
                                {
                                    // Contains and Remove use the list's equality for
                                    // ClassDefinition, and Remove drops just the first match.
                                    if (!ReferenceEquals(map, this) &&
                                        map.Target != null &&
                                        allowedTargets.Contains(map.Target))
                                    {
                                        allowedTargets.Remove(map.Target);
                                    }
                                } //END FOR loop
                            } //END IF
                        } //END IF

                        #endregion

                        //sort class definition 
                        allowedTargets.Sort((p1, p2) => 
                            {
                                // Sorts by Description, then by Name for ties. The merge below
                                // compares in the same order, which keeps _availableTargets sorted
                                // because it is filled only by that loop.
                                int compareValue = String.Compare(p1.Description, p2.Description, StringComparison.CurrentCulture);
                                if (compareValue == 0)
                                {
                                    return String.Compare(p1.Name, p2.Name, StringComparison.CurrentCulture);
                                }
                                else
                                {
                                    return compareValue;
                                }
                            });

                        //refresh _availableTargets
                        int index1 = 0, index2 = 0;
                        // A two-pointer merge makes _availableTargets equal to allowedTargets with
                        // few edits. For example, old [A,C] and allowed [A,B]: A matches, B sorts
                        // before C and is inserted, giving [A,B,C]; then allowed is used up, so
                        // the trailing C is removed, leaving [A,B].
                        while (true)
                        {
                            ClassDefinition i1 = (index1 < _availableTargets.Count ? _availableTargets[index1] : null),
                                            i2 = (index2 < allowedTargets.Count ? allowedTargets[index2] : null);
                            // i1 or i2 is null once its list is used up; the loop ends only when
                            // both are.
                            if (ReferenceEquals(i1, null))
                            {
                                if (ReferenceEquals(i2, null))
                                {
                                    //allowedTargets.Count == _availableTargets.Count == 0
                                    break;
                                }
                                // The old list is used up, so the next allowed class is appended;
                                // index1 advances too because the appended item now sits at that
                                // position.
                                _availableTargets.Add(i2);
                                ++index1;
                                ++index2;
                            }
                            else if (ReferenceEquals(i2, null))
                            {
                                // The allowed list is used up, so each remaining old item is
                                // removed. index1 stays put because RemoveAt shifts the next item
                                // into that slot.
                                _availableTargets.RemoveAt(index1);
                            }
                            else if (!ReferenceEquals(i1.Parent, null) &&
                                    !ReferenceEquals(_parent.CurrentTargetSchema, null) &&
                                     0 != String.Compare(i1.Parent.Name, _parent.CurrentTargetSchema.Name, StringComparison.CurrentCulture))
                            {
                                // An old item whose parent schema has a different name from the
                                // current target schema is dropped without advancing either index,
                                // so it is never matched against the new schema's classes.
                                _availableTargets.RemoveAt(index1);
                            }
                            else
                            {
                                // Uses the same Description-then-Name comparison as the sort, so
                                // the merge sees both lists in one consistent order.
                                int compareValue = String.Compare(i1.Description, i2.Description, StringComparison.CurrentCulture);
                                if (compareValue == 0)
                                {
                                    compareValue = String.Compare(i1.Name, i2.Name, StringComparison.CurrentCulture);
                                }

                                // Equal keys keep the existing instance and advance both indexes.
                                // A smaller old key is not in the allowed list, so it is removed.
                                // A larger old key means the allowed item is missing, so it is
                                // inserted before it.
                                if (compareValue == 0)
                                {
                                    ++index1;
                                    ++index2;
                                }
                                else if (compareValue < 0)
                                {
                                    _availableTargets.RemoveAt(index1);
                                }
                                else
                                {
                                    _availableTargets.Insert(index1, i2);
                                    ++index1;
                                    ++index2;
                                }
                            }
                        } //END refresh loop
                    }

                    // Raised from inside the getter once the refresh is done. Re-reading the
                    // property here returns the list directly, since the flag is already cleared.
                    NotifyPropertyChanged("AvailableTargets");
                }
                // Returns the same collection instance on every read, whether or not it was
                // refreshed.
                return _availableTargets;
            }
        }

        /// <summary>
        /// Owned by this object and only changed by the merge above; readonly keeps UI bindings
        /// attached to a single instance.
        /// </summary>
        private readonly ObservableCollection<ClassDefinition> _availableTargets = new ObservableCollection<ClassDefinition>();
        /// <summary>
        /// Starts true, so the first read builds the list.
        /// </summary>
        private bool _initAvailableTargets = true;

        #endregion

        #region AvailableSources Property

        /// <summary>
        /// All source-schema classes sorted by Description then Name, rebuilt lazily like
        /// AvailableTargets but with no filtering and no merge.
        /// </summary>
        [NotNull]
        public ObservableCollection<ClassDefinition> AvailableSources
        {
            get
            {
                if (_initAvailableSources)
                {
                    // The list is emptied on every rebuild attempt, so with no parent or source
                    // schema the read returns an empty list.
                    _availableSources.Clear();
                    if (_parent != null
                        && _parent.CurrentSourceSchema != null
                        && _parent.CurrentSourceSchema.Classes != null)
                    {
                        List<ClassDefinition> cds = new List<ClassDefinition>();
                        // OfType keeps only ClassDefinition instances from the schema's class
                        // collection.
                        cds.AddRange(_parent.CurrentSourceSchema.Classes.OfType<ClassDefinition>());
                        cds.RemoveAll(item => item == null);
                        cds.Sort((p1, p2) => 
                            {
                                int compareValue = String.Compare(p1.Description, p2.Description, StringComparison.CurrentCulture);
                                if (compareValue == 0)
                                {
                                    return String.Compare(p1.Name, p2.Name, StringComparison.CurrentCulture);
                                }
                                else
                                {
                                    return compareValue;
                                }
                            });
                        foreach (var cd in cds)
                        {
                            _availableSources.Add(cd);
                        }
                        // The flag is cleared only after a successful fill, so a read made before
                        // a source schema is available is retried on the next read.
                        _initAvailableSources = false;
                    }

                    // Notifies even when nothing could be filled, so bound lists re-read the now
                    // empty collection.
                    NotifyPropertyChanged("AvailableSources");
                }
                return _availableSources;
            }
        }

        private readonly ObservableCollection<ClassDefinition> _availableSources = new ObservableCollection<ClassDefinition>();
        private bool _initAvailableSources = true;

        #endregion

        #region Helper Methods

        /// <summary>To determine if the two feature class has compatible geometry.</summary>
        /// <param name="sourceFc"></param>
        /// <param name="targetFc"></param>
        /// <returns></returns>
        private static bool IsGeometryTypeCompatible(
            [CanBeNull] ClassDefinition sourceFc,
            [CanBeNull] ClassDefinition targetFc)
        {
            // Two missing classes count as compatible, while one missing class does not; this is
            // how a null source ends up with no allowed targets.
            if (ReferenceEquals(sourceFc, null) &&
                ReferenceEquals(targetFc, null))
                return true;
            else if (ReferenceEquals(sourceFc, null) ||
                     ReferenceEquals(targetFc, null))
                return false;

            // Both classes must be non-null here, since FindGeometryProperty walks the class's
            // properties without a null test.
            GeometricPropertyDefinition sourceFcGeomProp = FindGeometryProperty(sourceFc), targetFcGeomProp = FindGeometryProperty(targetFc);
            // Two classes without geometry match each other, but a class with geometry never
            // matches one without.
            if (ReferenceEquals(sourceFcGeomProp, null) &&
                ReferenceEquals(targetFcGeomProp, null))
            {
                return true;
            }
            else if (ReferenceEquals(sourceFcGeomProp, null) &&
                     !ReferenceEquals(targetFcGeomProp, null))
            {
                return false;
            }
            else if (!ReferenceEquals(sourceFcGeomProp, null) &&
                     ReferenceEquals(targetFcGeomProp, null))
            {
                return false;
            }
            else if (sourceFcGeomProp.GeometryTypes == 0 ||
                     targetFcGeomProp.GeometryTypes == 0)
            {
                // A geometry property with GeometryTypes of 0 on either side is accepted against
                // anything.
                return true;
            }
            else
            {
                // True when the target's type bits are a subset of the source's. For example,
                // source 3 with target 1 gives 3 | 1 = 3, which matches; source 3 with target 4
                // gives 7, which does not.
                return ((sourceFcGeomProp.GeometryTypes | targetFcGeomProp.GeometryTypes) == sourceFcGeomProp.GeometryTypes);
            }
        }

        /// <summary>Find the first geometry property in a feature class.</summary>
        /// <param name="fc"></param>
        /// <returns></returns>
        public static GeometricPropertyDefinition FindGeometryProperty(ClassDefinition fc)
        {
            GeometricPropertyDefinition geomProp = null;
            // Base-class properties are searched first, so an inherited geometry property takes
            // priority over one declared on the class itself.
            foreach (PropertyDefinition propDef in fc.GetBaseProperties())
            {
                if (propDef.PropertyType == PropertyType.PropertyType_GeometricProperty)
                {
                    geomProp = propDef as GeometricPropertyDefinition;
                    break;
                }
            }

            //haven't found the geometry property, try to search the property by actuall feature class
            if (geomProp == null)
            {
                // Falls back to the class's own properties. Only the first geometric property
                // found in either pass is returned.
                foreach (PropertyDefinition propDef in fc.Properties)
                {
                    if (propDef.PropertyType == PropertyType.PropertyType_GeometricProperty)
                    {
                        geomProp = propDef as GeometricPropertyDefinition;
                        break;
                    }
                }
            }
            // Null when neither pass finds a geometric property; callers treat that as "no
            // geometry".
            return geomProp;
        }

        /// <summary>Marks the property mappings for rebuild and rebuilds them unless recalculation is suspended.</summary>
        private void InitProperties()
        {
            // Only sets the rebuild flag; the actual rebuild happens inside the Properties getter.
            _initProperties = true;
            if (_parent != null && !_parent.SuspendRecalculate)
            {
                // The read exists only to trigger the lazy rebuild at once. While recalculation is
                // suspended it is skipped, and _parent_PropertyChanged does the read when the
                // suspension changes.
                var i = this.Properties;
            }
        }

        /// <summary>Marks the available targets for rebuild and rebuilds them unless recalculation is suspended.</summary>
        private void InitAvailableTargets()
        {
            // Same lazy pattern as InitProperties, applied to the AvailableTargets list.
            _initAvailableTargets = true;
            if (_parent != null && !_parent.SuspendRecalculate)
            {
                var i = this.AvailableTargets;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Text of the empty grid item.
        /// </summary>
        [NotNull]
        public string PromptText
        {
            // Text for the empty prompt row, taken from the localized resources.
            get { return Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.FeatureClassPromptText; }
        }

        #endregion

        #region Constructor

        public FeatureClassMapping()
        {

        }
        #endregion

        #region Properties

        /// <summary>Parent MappingControlContext</summary>
        public MappingControlContext Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Reassigning the same context is ignored, so the handler is never subscribed
                // twice.
                if (ReferenceEquals(_parent, value))
                    return;

                // Detaching from the old context stops its change events from reaching this row
                // and stops that context's event from holding a reference to it.
                if (_parent != null)
                {
                    _parent.PropertyChanged -= _parent_PropertyChanged;
                }

                _parent = value;

                if (_parent != null)
                {
                    _parent.PropertyChanged += _parent_PropertyChanged;
                }

                // The target list depends on the context's schema and on the other rows, so a new
                // parent always marks it for rebuild.
                InitAvailableTargets();
            }
        }

        /// <summary>Whether to display filter image in the source grid.</summary>
        public Visibility FilterImageVisibility
        {
            // The filter image is always hidden; Hidden rather than Collapsed keeps its layout
            // space in the grid.
            get { return Visibility.Hidden; }
        }

        /// <summary>Image source URI for inidicator image.</summary>
        public Uri FilterImageSource
        {
            get { return null; }
        }

        /// <summary>
        /// The mapping model whose Filter and ReverseFilter drive the image paths and tooltip text
        /// below; it may be null.
        /// </summary>
        public MappingClass MappingClass { get; set; }

        /// <summary>
        /// The icon path switches to the extract-condition variant when the mapping has a
        /// source-side Filter.
        /// </summary>
        public string SourceFeatureClassImage
        {
            get
            {
                if (MappingClass != null && MappingClass.Filter != null)
                    return "Images/feature_class_w_extract_condition.ico";
                else
                    return "Images/feature_class.ico";
            }
        }

        public string TargetFeatureClassImage
        {
            get
            {
                if (MappingClass != null && MappingClass.ReverseFilter != null)
                    return "Images/feature_class_w_merge_condition.ico";
                else
                    return "Images/feature_class.ico";
            }
        }
        /// <summary>
        /// Tooltip text comes from the filter's ToString; it is null when there is no mapping or no
        /// filter, and that null hides the tooltip.
        /// </summary>
        public string SourceFilterContent
        {
            get
            {
                if (MappingClass != null &&
                    MappingClass.Filter != null)
                {
                    return (MappingClass.Filter).ToString();
                }
                return null;
            }
        }

        public string TargetFilterContent
        {
            get
            {
                if (MappingClass !=  null && 
                    MappingClass.ReverseFilter != null )
                {
                    return (MappingClass.ReverseFilter).ToString();
                }
                return null;
            }
        }

        public Visibility SourceFilterTooltipVisibility
        {
            get
            {
                // Hidden rather than Collapsed is returned when there is no filter text, so the
                // tooltip element keeps its space.
                if (this.SourceFilterContent == null)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }

        public Visibility TargetFilterTooltipVisibility
        {
            get
            {
                if (this.TargetFilterContent == null)
                {
                    return Visibility.Hidden;
                }
                return Visibility.Visible;
            }
        }
        #endregion

        #region Operation

        public void CreateAttributeMapping()
        {
            // Reading Properties may first rebuild the list from the source, and the new blank
            // attribute mapping is then added after the rebuilt entries.
            this.Properties.Add(new FeaturePropertyMapping()
            {
                  Parent = this
            });
            // The row is expanded so the new entry is visible, and both notifications are raised
            // by hand because Properties is a collection and IsExpanded has no notifying setter.
            this.IsExpanded = true;
            this.NotifyPropertyChanged("Properties");
            this.NotifyPropertyChanged("IsExpanded");
        }

        public void RemoveAttributeMapping(FeaturePropertyMapping attrMapping)
        {
            // Nothing is removed unless the entry belongs to this row and a parent exists. The
            // parent's RemovePropertyMapping is called before the local removal.
            if(this.Properties.Contains(attrMapping) && _parent != null )
            {
                _parent.RemovePropertyMapping(attrMapping);
                if (this.Properties.Remove(attrMapping))
                {
                    this.NotifyPropertyChanged("Properties");
                }
            }
        }

        #endregion

        #region Internal variables

        bool _isExpanded;

        /// <summary>
        /// The context this row reads schemas and options from; change it only through the Parent
        /// setter so the event subscription stays balanced.
        /// </summary>
        MappingControlContext _parent;

        bool _isSelected;

        /// <summary>Sync checked state of children property mappings.</summary>
        public void SyncChecked()
        {
            // A null (mixed) state is not pushed down. True or false is copied to each attribute
            // mapping that differs from it.
            if (_isChecked != null)
            {
                foreach (var p in _properties)
                {
                    if (p.IsChecked != _isChecked)
                        p.IsChecked = _isChecked;
                }
            }
        }

        /// <summary>Only trigger CalculateAvailableTargets() when TargetFC changed.</summary>
        private void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is resolved from an expression, so renaming CurrentTargetSchema
            // keeps this comparison in step.
            if (string.Equals(e.PropertyName, ReflectionUtilities.GetPropertyName<MappingControlContext, FeatureSchema>(mappingControlContext => mappingControlContext.CurrentTargetSchema)))
            {
                InitAvailableTargets();
                // After a schema switch, a target that is no longer offered is cleared through the
                // setter, which also unchecks the row and marks it dirty.
                if (this.Target != null && !this.AvailableTargets.Contains(this.Target))
                {
                    this.Target = null;
                }
            }
            if (string.Equals(e.PropertyName, ReflectionUtilities.GetPropertyName<MappingControlContext, bool>(mappingControlContext => mappingControlContext.SuspendRecalculate)))
            {
                // Resolves any property rebuild that was put off while recalculation was
                // suspended.
                var i = this.Properties; //Cause Properties Property to Resolve
                // The targets are rebuilt only when some row put off its recalculation in the
                // Target setter. The read on the next line then performs any pending rebuild.
                if(Parent != null &&
                   Parent.RecalculateAvailableTargets)
                    InitAvailableTargets();
                var i2 = this.AvailableTargets;
                NotifyPropertyChanged("SuspendRecalculate");
            }
        }

        [NotNull]
        public ObservableCollection<FeaturePropertyMapping> Properties
        {
            get
            {
                // Nothing is built while the source is null; the flag stays set, so the first read
                // after a source is assigned builds the list.
                if (_source != null && _initProperties)
                {
                    _initProperties = false;
                    _properties.Clear();
                    // The source's own properties come first, then its base class's properties.
                    // Association properties and system properties are skipped.
                    foreach (PropertyDefinition p in _source.Properties)
                    {
                        if (!(p is AssociationPropertyDefinition) && !p.IsSystem)
                        {
                            string propertyName = p.Name;
                            // The callback captures a per-iteration copy of the name, so each
                            // attribute mapping asks for its own sample value, and it is fetched
                            // only when called.
                            _properties.Add(new FeaturePropertyMapping { Source = p, Parent = this, GetSampleValueCallback = () => this.GetSampleValueText(propertyName) });
                        }
                    }
                    // Base properties are added only when a base class exists, after the class's
                    // own properties.
                    if (_source.BaseClass != null)
                    {
                        foreach (PropertyDefinition p in _source.GetBaseProperties())
                        {
                            if (!(p is AssociationPropertyDefinition) && !p.IsSystem)
                            {
                                string propertyName = p.Name;
                                _properties.Add(new FeaturePropertyMapping { Source = p, Parent = this, GetSampleValueCallback = () => this.GetSampleValueText(propertyName) });
                            }
                        }
                    }
                    NotifyPropertyChanged("Properties");
                }
                return _properties;
            }
        }

        /// <summary>
        /// Starts true, so the first read with a source builds the attribute mappings.
        /// </summary>
        private bool _initProperties = true;

        /// <summary>
        /// One readonly instance keeps UI bindings attached while the getter clears and refills it.
        /// </summary>
        private readonly ObservableCollection<FeaturePropertyMapping> _properties = new ObservableCollection<FeaturePropertyMapping>();
        public event PropertyChangedEventHandler PropertyChanged;

        internal void NotifyPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // test and the call does not cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Rows start unchecked and editable.
        /// </summary>
        private bool? _isChecked = false;

        private bool _isEditable = true;

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The initializer order matters. Source and Target are assigned while Parent is still
            // null, so they only set flags. Assigning Target marks the copy dirty, and a null
            // target turns the copied IsChecked back to false. Parent is assigned last, which
            // subscribes to its events and marks the targets for rebuild. Attribute mappings,
            // MappingClass and the sample cache are not copied.
            return new FeatureClassMapping
            {
                IsChecked = this.IsChecked,
                Source = this.Source,
                Target = this.Target,
                Parent = this.Parent
            };
        }

        #endregion

        /// <summary>
        /// Returns display text for one attribute's sample value and caches it by property name. A
        /// string "Main St" becomes "\"Main St\"", the number 42 becomes "42", and null becomes the
        /// no-sample resource text.
        /// </summary>
        private string GetSampleValueText(string propName)
        {
            string text=String.Empty;
            // On a cache hit, TryGetValue has already filled text, so the cached value is returned
            // with no data-source call.
            if (!_sampleValuesText.TryGetValue(propName, out text))
            {
                try
                {
                    // Any exception here, including a missing parent, data source or source, falls
                    // to the catch and is cached as "no sample data".
                    object value =
                        this.Parent.DataSource.GetSampleAttributeValue(this.Source.Name, propName);
                    if (value == null)
                    {
                        text = Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.NoSampleData;                                                
                    }
                    else
                    {
                        // Strings are wrapped in double quotes so they can be told apart from
                        // numbers or other values rendered with ToString.
                        if (value is string)
                        {
                            text = string.Format("\"{0}\"", value);
                        }
                        else
                        {
                            text = value.ToString();
                        }                         
                        
                    }
                    // Successful results are cached, so each property's data-source lookup runs at
                    // most once per object.
                    _sampleValuesText[propName] = text;
                    }
                catch
                {
                    // Failures are cached as well, so a failing lookup is not retried on later
                    // reads.
                    text = Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources.NoSampleData;
                    _sampleValuesText[propName] = text;
                }
            }
            return text;
        }

        /// <summary>
        /// Maps a property name to its display text for the life of this object.
        /// </summary>
        private Dictionary<string, string> _sampleValuesText = new Dictionary<string, string>();
    }
}
