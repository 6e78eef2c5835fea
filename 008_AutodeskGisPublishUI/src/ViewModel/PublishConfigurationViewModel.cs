/*
 * Wraps a PublishConfiguration for binding and mirrors its DWG list as a read-only collection of
 * DWGConfigurationViewModel children. The Configuration setter subscribes to the configuration and
 * binds its DWG collection. From then on, collection-change events keep the child list in step,
 * one child per DWG entry and in the same order. Most configuration property changes are re-raised
 * under the same name so the pass-through properties can refresh. A child's ErrorMessage change is
 * copied up into this view model's own ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Autodesk.Gis.Publish;

namespace Autodesk.Gis.Publish.UI.ViewModel
{
    public class PublishConfigurationViewModel : AbstractViewModel
    {
        /// <summary>
        /// Kept index-aligned with the bound DWG collection: position i holds the view model built
        /// for source item i, and the incremental update in
        /// DWGConfigurationCollection_CollectionChanged relies on that.
        /// </summary>
        readonly ObservableCollection<DWGConfigurationViewModel> mDWGs = new ObservableCollection<DWGConfigurationViewModel>();
        readonly ReadOnlyObservableCollection<DWGConfigurationViewModel> mReadonlyDWGs;
        PublishConfiguration mConfiguration;
        /// <summary>
        /// The source collection currently observed, tracked apart from mConfiguration so its
        /// handler can be detached when the configuration swaps in a new collection instance.
        /// </summary>
        ObservableCollection<DWGPublishConfiguration> mBindedDWGCollection;
        string mErrorMessage;




        /// <summary>
        /// Starts from a fresh PublishConfiguration, so the child list starts with whatever DWG
        /// entries that new object holds.
        /// </summary>
        public PublishConfigurationViewModel()
            : this(new PublishConfiguration())
        { }

        public PublishConfigurationViewModel(PublishConfiguration config)
        {
            // The wrapper is a live view over mDWGs, so children added later by the Configuration
            // setter show up in it, while consumers cannot add or remove through it.
            mReadonlyDWGs = new ReadOnlyObservableCollection<DWGConfigurationViewModel>(mDWGs);
            this.Configuration = config;
        }

        public override void Dispose()
        {

        }

        ~PublishConfigurationViewModel()
        {
            this.Dispose();
        }
        public PublishConfiguration Configuration
        {
            get { return mConfiguration; }
            set
            {
                // Reassigning the same instance is a no-op, so children are not rebuilt and
                // handlers are not attached twice.
                if (mConfiguration == value)
                    return;

                if (mConfiguration != null)
                {
                    // Unhook before replacing so the old configuration can no longer push
                    // notifications here; binding null then disposes the old children.
                    mConfiguration.PropertyChanged -= this.mConfiguration_PropertyChanged;

                    this.BindedDWGCollection = null;
                }

                mConfiguration = value;

                if (mConfiguration != null)
                {
                    // When value is null the view model is left with an empty child list and no
                    // subscriptions.
                    mConfiguration.PropertyChanged += this.mConfiguration_PropertyChanged;

                    this.BindedDWGCollection = mConfiguration.DWGConfigurationCollection;
                }
            }
        }



        private void mConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            // IsVisualPreferred changes are swallowed and never re-raised from this view model.
            if (string.Equals(propertyName, "IsVisualPreferred", StringComparison.Ordinal))
                return;

            // A replaced collection instance is rebound rather than announced, because consumers
            // watch DWGConfigurationCollection, whose wrapper instance never changes.
            if (string.Equals(propertyName, "DWGConfigurationCollection", StringComparison.Ordinal))
            {
                this.BindedDWGCollection = mConfiguration.DWGConfigurationCollection;
                return;
            }

            // Every other name is re-raised unchanged, which is how the pass-through properties in
            // the General region notify their bindings.
            this.FirePropertyChanged(propertyName);
        }

        /// <summary>
        /// Write-only and private: assigning tears down the children of the previous source and
        /// builds one child per item of the new one, in source order.
        /// </summary>
        ObservableCollection<DWGPublishConfiguration> BindedDWGCollection
        {
            set
            {
                if (mBindedDWGCollection == value)
                    return;

                if (mBindedDWGCollection != null)
                {
                    mBindedDWGCollection.CollectionChanged -= this.DWGConfigurationCollection_CollectionChanged;

                    // Snapshot before Clear so the old children can still be unhooked and disposed
                    // after the visible list has been emptied.
                    List<DWGConfigurationViewModel> oldViewModels = new List<DWGConfigurationViewModel>();
                    oldViewModels.AddRange(mDWGs);

                    mDWGs.Clear();
                    foreach (var viewModel in oldViewModels)
                    {
                        viewModel.PropertyChanged -= this.viewModel_PropertyChanged;
                        viewModel.Dispose();
                    }
                }

                mBindedDWGCollection = value;

                if (mBindedDWGCollection != null)
                {
                    foreach (var d in mBindedDWGCollection)
                    {
                        var vm = new DWGConfigurationViewModel(d);
                        vm.PropertyChanged += this.viewModel_PropertyChanged;
                        mDWGs.Add(vm);
                    }
                    // Subscribing only after the initial fill keeps the fill from passing through
                    // the change handler.
                    mBindedDWGCollection.CollectionChanged += this.DWGConfigurationCollection_CollectionChanged;
                }

            }
        }

        /// <summary>
        /// Translates each source change into the same change on mDWGs, preserving the index
        /// alignment; a Reset rebuilds the whole list from the current source contents.
        /// </summary>
        private void DWGConfigurationCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                List<DWGConfigurationViewModel> oldViewModels = new List<DWGConfigurationViewModel>();
                oldViewModels.AddRange(mDWGs);

                mDWGs.Clear();
                foreach (var viewModel in oldViewModels)
                {
                    viewModel.PropertyChanged -= this.viewModel_PropertyChanged;
                    viewModel.Dispose();
                }

                foreach (var d in mBindedDWGCollection)
                {
                    var vm = new DWGConfigurationViewModel(d);
                    vm.PropertyChanged += this.viewModel_PropertyChanged;
                    mDWGs.Add(vm);
                }
                return;
            }

            // Every old item is removed at the same OldStartingIndex because each removal shifts
            // the next one into that slot; removing two items at index 3 takes mDWGs[3] twice.
            if (e.OldItems != null)
            {
                foreach (DWGPublishConfiguration config in e.OldItems)
                {
                    var vm = mDWGs[e.OldStartingIndex];
                    mDWGs.RemoveAt(e.OldStartingIndex);
                    vm.PropertyChanged -= this.viewModel_PropertyChanged;
                    vm.Dispose();
                }
            }

            // New children are inserted from NewStartingIndex upward, so adding two items at index
            // 1 places them at 1 and 2; a Replace or Move runs both blocks and yields freshly
            // built children.
            if (e.NewItems != null)
            {
                int insertIndex = e.NewStartingIndex;
                foreach (DWGPublishConfiguration config in e.NewItems)
                {
                    var vm = new DWGConfigurationViewModel(config);
                    vm.PropertyChanged += this.viewModel_PropertyChanged;
                    mDWGs.Insert(insertIndex, vm);

                    insertIndex++;
                }
            }
        }

        /// <summary>
        /// Only ErrorMessage is propagated; the most recent child to report one overwrites this
        /// view model's message, and all other child property changes are ignored.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            DWGConfigurationViewModel dwgViewModel = sender as DWGConfigurationViewModel;

            if (string.Equals(e.PropertyName, "ErrorMessage", StringComparison.Ordinal))
            {
                if (dwgViewModel != null)
                    this.ErrorMessage = dwgViewModel.ErrorMessage;
                return;
            }
        }

        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                // Ordinal comparison makes an identical string, or null replaced by null, raise no
                // event.
                if (string.Equals(mErrorMessage, value, StringComparison.Ordinal))
                    return;

                mErrorMessage = value;
                this.FirePropertyChanged("ErrorMessage");
            }
        }
        #region DWG
        public ReadOnlyObservableCollection<DWGConfigurationViewModel> DWGConfigurationCollection
        {
            get { return mReadonlyDWGs; }
        }
        #endregion

        #region General
        /// <summary>
        /// These read and write straight through to the current configuration, so they need
        /// Configuration to be non-null; their notifications come only from
        /// mConfiguration_PropertyChanged.
        /// </summary>
        public Autodesk.MapGuide.Studio.Site.SiteConnection Connection
        {
            get { return mConfiguration.Connection; }
            set { mConfiguration.Connection = value; }
        }
        public bool IsMapDefinitionCombined
        {
            get { return mConfiguration.IsMapDefinitionCombined; }
            set { mConfiguration.IsMapDefinitionCombined = value; }
        }
        public bool IsMapPreviewed
        {
            get { return mConfiguration.IsMapPreviewed; }
            set { mConfiguration.IsMapPreviewed = value; }
        }
        public bool NoFDOSourceCopy
        {
            get { return mConfiguration.NoFDOSourceCopy; }
            set { mConfiguration.NoFDOSourceCopy = value; }
        }
        public bool IsFdoOnly
        {
            get { return mConfiguration.IsFdoOnly; }
            set { mConfiguration.IsFdoOnly = value; }
        }
        public string DestinationFolder
        {
            get { return mConfiguration.DestinationFolder; }
            set { mConfiguration.DestinationFolder = value; }
        }
        public bool IsExistingResourceOverriden
        {
            get { return mConfiguration.IsExistingResourceOverriden; }
            set { mConfiguration.IsExistingResourceOverriden = value; }
        }
        #endregion
    }
}
