/*
 * Holds the UI state of one item in an add-data task list. Hover and selection together decide
 * whether the contextual toolbar shows, and the source's schema mapping decides the warning icon
 * and its tooltip. Loading a profile fills the per-class filters that FilterDescription
 * summarises. Setting Source looks up its plug-in and refreshes the warning icon, and LoadProfile
 * then expects Source to be set. IsMergeBackSource uses the shared AddDataContext.TaskItemList so
 * that turning it on for one item turns it off for every other item. Bindings are updated through
 * ContextBase.NotifyChange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// Provides the context for Add Data task item.
    /// </summary>
    public class AddDataTaskItemContext : ContextBase
    {
        /// <summary>
        /// The data source; assign it through Source so that _plugin and the warning icon are
        /// updated with it.
        /// </summary>
        private IAddDataSource _source;
        /// <summary>
        /// Cached plug-in for _source; the Plugin getter retries the lookup while this is still
        /// null.
        /// </summary>
        private AddDataSourcePlugIn _plugin;
        /// <summary>
        /// Shared context; supplies NeedMergeBack and the sibling items in TaskItemList.
        /// </summary>
        private AddDataContext _addDataContext;

        /// <summary>
        /// Custom event handler for filtered classes change.
        /// </summary>
        public event EventHandler FilteredClassesChanged;

        /// <summary>
        /// Custom event for IsMergeBackSource Changed.
        /// </summary>
        public event EventHandler IsMergeBackSourceChanged;

        /// <summary>
        /// Initializes a new instance of the AddDataTaskItemContext class using AddDataContext.
        /// </summary>
        /// <param name="addDataContext">Add Data context</param>
        public AddDataTaskItemContext(AddDataContext addDataContext)
        {
            if (addDataContext == null)
            {
                throw new ArgumentNullException(Resources.AddDataContextIsNull);
            }
            _addDataContext = addDataContext;
            // Start with the toolbar collapsed and the item unselected; SetIsSelected also raises
            // the toolbar change notification.
            ContextualToolbarVisibility = Visibility.Collapsed;
            SetIsSelected(false);
            // No source exists yet, so the warning starts visible, which also sets ToolTip to the
            // mapping-not-set text.
            MappingWarningVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Gets or sets vsibility of contextual toolbar
        /// </summary>
        public Visibility ContextualToolbarVisibility { get; set; }

        /// <summary>
        /// Gets or sets Id of the object the context is about
        /// </summary>
        public virtual string Id { get; protected set; }

        #region Property Change
        private bool isHovered;
        /// <summary>
        /// Gets or sets if the object is hovered
        /// </summary>
        public bool IsHovered
        {
            get
            {
                return isHovered;
            }
            set
            {
                // Recompute the toolbar only on a real change, so repeated hover events raise no
                // extra notifications.
                if (isHovered != value)
                {
                    isHovered = value;
                    SetContextualToolbarVisibility();
                }
            }
        }

        private bool isSelected;
        /// <summary>
        /// Gets or sets if the object is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // SetIsSelected stores the value and recomputes toolbar visibility.
                if (isSelected != value)
                {
                    SetIsSelected(value);
                }
            }
        }

        /// <summary>
        /// Maps a source class name to its filter text, filled by LoadProfile.
        /// </summary>
        private Dictionary<string, string> filteredClassesDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Null means not computed yet; only true is ever stored, so a source without classes is
        /// queried again on each read.
        /// </summary>
        private bool? hasClasses = null;

        /// <summary>
        /// Checks if any schema has classes
        /// </summary>
        internal bool HasClasses
        {
            get
            {
                // Schemas are scanned only while Source is set and no class has been found yet.
                if (Source != null && hasClasses == null)
                {
                    FeatureSchemaCollection schemaCollection = Source.GetSchemaList();
                    if (schemaCollection != null)
                    {
                        foreach (FeatureSchema schema in schemaCollection)
                        {
                            if (schema.Classes.Count > 0)
                            {
                                hasClasses = true;
                                break;
                            }
                        }
                    }
                }
                // Both null and false read as false.
                return hasClasses == true;
            }
        }

        /// <summary>
        /// Gets filtered classes
        /// </summary>
        public Dictionary<string, string> FilteredClasses
        {
            get
            {
                return filteredClassesDictionary;
            }
        }

        /// <summary>
        /// Gets the value indicating if the source can be merged back.
        /// </summary>
        public bool CanMergeBack
        {
            get
            {
                // Merge-back needs both the task to ask for it and this item's source to support
                // it.
                if (!_addDataContext.NeedMergeBack)
                {
                    return false;
                }
                return _source != null && this._source.SupportsMergeBack;
            }
        }

        /// <summary>
        /// Gets or sets IsMergeBackSource.
        /// </summary>
        public bool IsMergeBackSource
        {
            get
            {
                if (_source != null)
                {
                    return _source.IsMergeBackSource;
                }
                return false;
            }
            set
            {
                if (_source != null)
                {
                    // The source's flag is read back after the write, and siblings are cleared
                    // only if it is now true.
                    _source.IsMergeBackSource = value;
                    //make sourceitem IsMergeBackSource false
                    if (_source.IsMergeBackSource)
                    {
                        // Each sibling goes through its own setter with false, so it raises its
                        // own notifications and event without clearing others in turn.
                        foreach (AddDataTaskItemContext item in _addDataContext.TaskItemList)
                        {
                            if (item != this)
                            {
                                item.IsMergeBackSource = false;
                            }
                        }
                    }
                }
                // Notifications and the event fire even when there is no source and nothing
                // changed.
                NotifyChange("IsMergeBackSource");
                NotifyChange("SourceDescription");
                OnIsMergeBackSourceChanged();
            }
        }

        /// <summary>
        /// Change the visibility of warning icon
        /// </summary>
        internal void UpdateMappingWarningIcon()
        {
            // The warning shows while there is no source or its schema mapping is invalid; Hidden
            // keeps the icon's layout space, unlike Collapsed.
            if (Source == null)
            {
                MappingWarningVisibility = Visibility.Visible;
                return;
            }
            if (!Source.IsSchemaMappingValid)
            {
                MappingWarningVisibility = Visibility.Visible;
                return;
            }
            MappingWarningVisibility = Visibility.Hidden;
        }

        #endregion
        #region Private methods
        /// <summary>
        /// Skips the equality check in IsSelected, so the constructor can force the first
        /// notification.
        /// </summary>
        private void SetIsSelected(bool value)
        {
            isSelected = value;
            SetContextualToolbarVisibility();
        }

        private void SetContextualToolbarVisibility()
        {
            // The toolbar shows only when the item is both selected and hovered; selected but not
            // hovered gives Collapsed.
            if (IsSelected && isHovered)
            {
                ContextualToolbarVisibility = Visibility.Visible;
            }
            else
            {
                ContextualToolbarVisibility = Visibility.Collapsed;
            }
            NotifyChange("ContextualToolbarVisibility");
        }

        #endregion

        /// <summary>
        /// Checks if any profile is available and loads it.
        /// </summary>
        /// <param name="profHolders">ProfileHolder Collection</param>
        internal void LoadProfile(ObservableCollection<ProfileHolder> profHolders)
        {
            // Profiles already referenced are skipped; the first one the source accepts is
            // applied, marked referenced and ends the loop, so later items cannot take it. Source
            // must be set.
            foreach (ProfileHolder ph in profHolders)
            {
                if (!ph.IsReferenced)
                {
                    if (Source.LoadProfile(ph.Profile, true))
                    {
                        // Old filters are dropped only once a profile has loaded.
                        FilteredClasses.Clear();
                        foreach (MappingClass mappingClass in ph.Profile.MappingSchema.MappingClasses)
                        {
                            Filter filter = mappingClass.Filter;
                            if (filter != null)
                            {
                                string filterText = filter.ToString();
                                // Mapping classes without filter text add no entry.
                                if (!string.IsNullOrEmpty(filterText))
                                {
                                    // If two mapping classes share a source class name, the first
                                    // filter is kept.
                                    if (!FilteredClasses.ContainsKey(mappingClass.SourceClassName))
                                    {
                                        FilteredClasses.Add(mappingClass.SourceClassName, filterText);
                                    }
                                }
                            }
                        }
                        // Only the FilterDescription binding is refreshed; FilteredClassesChanged
                        // is not raised here.
                        RefreshFilterDescription();
                        ph.IsReferenced = true;
                        break;
                    }
                }
            }
        }

        private string toolTip;
        /// <summary>
        /// Gets or sets ToolTip.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return toolTip;
            }
            set
            {
                toolTip = value;
                NotifyChange("ToolTip");
            }
        }

        private Visibility mappingWarningIconVisibility;
        /// <summary>
        /// Gets or sets MappingWarningIconVisibility.
        /// </summary>
        public Visibility MappingWarningVisibility
        {
            get
            {
                return mappingWarningIconVisibility;
            }
            set
            {
                // Notifies on every assignment, and the tooltip follows: the mapping-not-set text
                // when Visible, null otherwise.
                mappingWarningIconVisibility = value;
                NotifyChange("MappingWarningVisibility");
                if (value == Visibility.Visible)
                {
                    ToolTip = Resources.MappingNotSet;
                }
                else
                {
                    ToolTip = null;
                }
            }
        }

        /// <summary>
        /// Gets the description of the filters.
        /// </summary>
        public string FilterDescription
        {
            get
            {
                // Zero filters gives the None text, more than one gives the Multiple text, and one
                // gives "class:filter", e.g. a Roads entry with WIDTH > 5 reads "Roads:WIDTH > 5".
                switch (FilteredClasses.Count)
                {
                    case 0:
                        return Resources.None;
                    case 1:
                        KeyValuePair<string, string> keyValuePair = System.Linq.Enumerable.First(FilteredClasses);
                        return string.Format("{0}:{1}", keyValuePair.Key, keyValuePair.Value);
                    default:
                        return Resources.Multiple;
                }
            }
        }

        /// <summary>
        /// Gets the description of the data source.
        /// </summary>
        public string SourceDescription
        {
            get
            {
                // Source must be set here; with merge-back on, the description is wrapped in the
                // merge-back format.
                if (IsMergeBackSource)
                {
                    return string.Format(Properties.Resources.MergeBackSourceDescription, Source.Description);
                }
                return Source.Description;
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public IAddDataSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                // The setter raises no change notification for Source itself, only the warning
                // icon and tooltip updates from UpdateMappingWarningIcon.
                _plugin = PluginManager.Instance.GetSourcePlugin(_source);
                UpdateMappingWarningIcon();
            }
        }

        /// <summary>
        /// Gets the data source plug-in.
        /// </summary>
        public AddDataSourcePlugIn Plugin
        {
            get
            {
                // Lazily retries the lookup if the cached plug-in is still missing.
                if (_plugin == null && _source != null)
                {
                    _plugin = PluginManager.Instance.GetSourcePlugin(_source);
                }
                return _plugin;
            }
        }

        /// <summary>
        /// Changes the filter description string.
        /// </summary>
        public void RefreshFilterDescription()
        {
            // FilterDescription is computed on each read, so raising its name makes bindings read
            // it again.
            NotifyChange("FilterDescription");
        }

        /// <summary>
        /// Fires the event FilteredClassesChanged.
        /// </summary>
        internal void FireFilteredClassesChanged()
        {
            if (FilteredClassesChanged != null)
            {
                // Raised only when FireFilteredClassesChanged is called; listeners get this item
                // as sender.
                FilteredClassesChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// fires the event IsMergeBackSourceChanged
        /// </summary>
        internal void OnIsMergeBackSourceChanged()
        {
            if (IsMergeBackSourceChanged != null)
            {
                // Called by the IsMergeBackSource setter after its notifications.
                IsMergeBackSourceChanged(this, EventArgs.Empty);
            }
        }

    }
}
