/*
 * Wraps a SchemaPublishConfiguration and mirrors its feature-class list as
 * FeatureClassConfigurationViewModel children, each given a ParentSchema back-reference to this
 * schema. Binding and collection-change handling follow the same index-aligned pattern as the DWG
 * list. A tri-state IsBranchSelected summarises whether the schema's own IsShown agrees with every
 * child's IsBranchSelected. It is recomputed after rebinding, after incremental list changes, when
 * the configuration reports IsShown, and when a child reports IsBranchSelected. Setting IsShown on
 * the schema pushes the same value to every current child, and a child's ErrorMessage is copied up
 * to the schema.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Autodesk.Gis.Publish;
using Autodesk.MapGuide.Studio.Site;
using OSGeo.FDO.Schema;
using OSGeo.MapGuide.Geometry;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    public class SchemaConfigurationViewModel : PublishReconfigurableItemViewModel
    {
        /// <summary>
        /// Kept index-aligned with the bound feature-class collection; the incremental update
        /// removes and inserts by the source's starting indexes.
        /// </summary>
        readonly ObservableCollection<FeatureClassConfigurationViewModel> mFeatureClasses = new ObservableCollection<FeatureClassConfigurationViewModel>();
        readonly ReadOnlyObservableCollection<FeatureClassConfigurationViewModel> mReadonlyFeatureClasses;
        SchemaPublishConfiguration mConfiguration;
        ObservableCollection<FeatureClassPublishConfiguration> mBindedFeatureClassCollection;
        /// <summary>
        /// Null when the branch is mixed or no configuration is bound; changed only by
        /// RefreshIsBranchSelected.
        /// </summary>
        bool? mIsBranchSelected;


        /// <summary>
        /// The base receives the configuration first, then the Configuration setter builds the
        /// children.
        /// </summary>
        public SchemaConfigurationViewModel(SchemaPublishConfiguration config)
            : base(config)
        {
            mReadonlyFeatureClasses = new ReadOnlyObservableCollection<FeatureClassConfigurationViewModel>(mFeatureClasses);
            this.Configuration = config;
        }
        public override void Dispose()
        {

        }

        ~SchemaConfigurationViewModel()
        {
            this.Dispose();
        }

        /// <summary>
        /// Set with internal access; no code in this class reads or assigns it.
        /// </summary>
        public DWGConfigurationViewModel ParentDWG { get; internal set; }
        

        public SchemaPublishConfiguration Configuration
        {
            get { return mConfiguration; }
            set
            {
                if (mConfiguration == value)
                    return;

                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged -= this.mConfiguration_PropertyChanged;

                    this.BindedFeatureClassCollection = null;
                }

                mConfiguration = value;
                // A schema whose OriginalName is "MapIM" is forced shown and disabled before its
                // children are bound.
                if (mConfiguration != null && mConfiguration.OriginalName == "MapIM")
                {
                    // At this point mFeatureClasses is empty, either initially or after the null
                    // binding above, so the IsShown cascade reaches no children; the children
                    // built below are untouched by it.
                    this.IsShown = true;
                    this.IsEnabled = false;
                }

                if (mConfiguration != null)
                {
                    mConfiguration.PropertyChanged += this.mConfiguration_PropertyChanged;

                    this.BindedFeatureClassCollection = mConfiguration.FeatureClassConfigurationCollection;
                }
            }
        }



        /// <summary>
        /// Only the collection swap and IsShown are handled; unlike the publish-level view model,
        /// other configuration changes are not re-raised.
        /// </summary>
        private void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            if (string.Equals(propertyName, "FeatureClassConfigurationCollection", StringComparison.Ordinal))
            {
                this.BindedFeatureClassCollection = mConfiguration.FeatureClassConfigurationCollection;
                return;
            }
            if (string.Equals(propertyName, "IsShown", StringComparison.Ordinal))
            {
                this.RefreshIsBranchSelected();
                return;
            }
        }

        /// <summary>
        /// Write-only and private: assigning disposes the old children and builds new ones, each
        /// linked back through ParentSchema, then recomputes the branch state.
        /// </summary>
        ObservableCollection<FeatureClassPublishConfiguration> BindedFeatureClassCollection
        {
            set
            {
                if (mBindedFeatureClassCollection == value)
                    return;

                if (mBindedFeatureClassCollection != null)
                {
                    mBindedFeatureClassCollection.CollectionChanged -= this.FeatureClassConfigurationCollection_CollectionChanged;

                    List<FeatureClassConfigurationViewModel> oldViewModels = new List<FeatureClassConfigurationViewModel>();
                    oldViewModels.AddRange(mFeatureClasses);

                    mFeatureClasses.Clear();
                    foreach (var viewModel in oldViewModels)
                    {
                        // The back-reference is cleared so a disposed child no longer points at
                        // this schema.
                        viewModel.ParentSchema = null;
                        viewModel.PropertyChanged -= this.FeatureClassViewModel_PropertyChanged;
                        viewModel.Dispose();
                    }
                }

                mBindedFeatureClassCollection = value;

                if (mBindedFeatureClassCollection != null)
                {
                    foreach (var d in mBindedFeatureClassCollection)
                    {
                        var vm = new FeatureClassConfigurationViewModel(d) { ParentSchema = this};
                        vm.PropertyChanged += this.FeatureClassViewModel_PropertyChanged;
                        mFeatureClasses.Add(vm);
                    }
                    mBindedFeatureClassCollection.CollectionChanged += this.FeatureClassConfigurationCollection_CollectionChanged;
                }

                // Runs even when binding null, so with a configuration still set and no children
                // the state becomes that configuration's IsShown.
                this.RefreshIsBranchSelected();
            }
        }

        private void FeatureClassConfigurationCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                List<FeatureClassConfigurationViewModel> oldViewModels = new List<FeatureClassConfigurationViewModel>();
                oldViewModels.AddRange(mFeatureClasses);

                mFeatureClasses.Clear();
                foreach (var viewModel in oldViewModels)
                {
                    viewModel.ParentSchema = null;
                    viewModel.PropertyChanged -= this.FeatureClassViewModel_PropertyChanged;
                    viewModel.Dispose();
                }

                foreach (var d in mBindedFeatureClassCollection)
                {
                    var vm = new FeatureClassConfigurationViewModel(d) { ParentSchema = this};
                    vm.PropertyChanged += this.FeatureClassViewModel_PropertyChanged;
                    mFeatureClasses.Add(vm);
                }
                return;
            }

            // Removal repeats at OldStartingIndex as later items shift down, e.g. removing two
            // items at index 0 takes mFeatureClasses[0] twice.
            if (e.OldItems != null)
            {
                foreach (FeatureClassPublishConfiguration config in e.OldItems)
                {
                    var vm = mFeatureClasses[e.OldStartingIndex];
                    mFeatureClasses.RemoveAt(e.OldStartingIndex);
                    vm.ParentSchema = null;
                    vm.PropertyChanged -= this.FeatureClassViewModel_PropertyChanged;
                    vm.Dispose();
                }
            }

            if (e.NewItems != null)
            {
                int insertIndex = e.NewStartingIndex;
                foreach (FeatureClassPublishConfiguration config in e.NewItems)
                {
                    var vm = new FeatureClassConfigurationViewModel(config) { ParentSchema = this };
                    vm.PropertyChanged += this.FeatureClassViewModel_PropertyChanged;
                    mFeatureClasses.Insert(insertIndex, vm);

                    insertIndex++;
                }
            }
            // Incremental changes can alter whether all children agree, so the branch state is
            // recomputed after them.
            this.RefreshIsBranchSelected();
        }

        private void FeatureClassViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            FeatureClassConfigurationViewModel fcViewModel = sender as FeatureClassConfigurationViewModel;

            // The latest child error overwrites the schema's ErrorMessage.
            if (string.Equals(e.PropertyName, "ErrorMessage", StringComparison.Ordinal))
            {
                if (fcViewModel != null)
                    this.ErrorMessage = fcViewModel.ErrorMessage;
                return;
            }
            // A child's branch change can turn the schema's summary between a definite value and
            // null.
            if (string.Equals(e.PropertyName, "IsBranchSelected", StringComparison.Ordinal))
            {
                if (fcViewModel != null)
                    this.RefreshIsBranchSelected();
                return;
            }
        }

        #region Schema Configuration
        public ReadOnlyObservableCollection<FeatureClassConfigurationViewModel> FeatureClassConfigurationCollection
        {
            get { return mReadonlyFeatureClasses; }
        }
        public bool? IsBranchSelected
        {
            get { return mIsBranchSelected; }
        }
        /// <summary>
        /// The result is the configuration's IsShown when no child's IsBranchSelected differs from
        /// it, otherwise null. With IsShown true, children [true, true] give true, [true, false]
        /// give null, and no children give true.
        /// </summary>
        private void RefreshIsBranchSelected()
        {
            bool? value = null;
            if (mConfiguration != null)
            {
                var isSelected = mConfiguration.IsShown;
                value = !this.FeatureClassConfigurationCollection.Any(fc => fc.IsBranchSelected != isSelected) ? (bool?)isSelected : null;
            }
            // The event is raised only when the computed value actually changes.
            if (mIsBranchSelected == value) return;

            mIsBranchSelected = value;
            this.FirePropertyChanged("IsBranchSelected");
        }

        /// <summary>
        /// Sets the base value, then copies it to every current child, so children added later are
        /// not touched by this call.
        /// </summary>
        public override bool IsShown
        {
            get { return base.IsShown; }
            set
            {
                base.IsShown = value;
                foreach (var fc in mFeatureClasses)
                {
                    fc.IsShown = value;
                }
            }
        }
        #endregion
    }
}
