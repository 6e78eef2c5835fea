using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Map.IM.Exchange.AddData.Context;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using Autodesk.Map.IM.Exchange.AddData.UI.Utils;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// The add data dialog's model: a task item per source the plug-ins register, the profiles that map them, the
    /// active item (the plug-in manager's active source), and the exchange of the mapped sources into the active
    /// target, run between the target plug-in's pre and post exchange steps.
    /// </summary>
    public class AddDataContext : ContextBase
    {
        private readonly PluginManager _pluginManager;
        private AddDataTaskItemContext _activeTaskItem;

        public AddDataContext(PluginManager pluginManager)
        {
            if (pluginManager == null)
            {
                throw new ArgumentNullException("pluginManager");
            }
            _pluginManager = pluginManager;
            _pluginManager.DataSourceAdded += OnDataSourceAdded;
            NeedMergeBack = true;
            AddTaskItems(_pluginManager.GetDataSource());
        }

        /// <summary>Whether a source may be chosen to take the changes written back.</summary>
        public bool NeedMergeBack { get; set; }

        public ObservableCollection<AddDataTaskItemContext> TaskItemList { get; } = new ObservableCollection<AddDataTaskItemContext>();

        /// <summary>The profiles offered to the sources; each maps the first source that takes it.</summary>
        internal ObservableCollection<ProfileHolder> Profiles { get; } = new ObservableCollection<ProfileHolder>();

        public AddDataTaskItemContext ActiveTaskItem
        {
            get { return _activeTaskItem; }
            set
            {
                _activeTaskItem = value;
                _pluginManager.ActiveSource = value == null ? null : value.Source;
                NotifyChange("ActiveTaskItem");
            }
        }

        /// <summary>The plug-in of the active target.</summary>
        public AddDataTargetPlugIn TargetPlugIn
        {
            get { return _pluginManager.GetTargetPlugin(_pluginManager.ActiveTarget); }
        }

        private void OnDataSourceAdded(DataSourceAddedEventArgs args)
        {
            AddTaskItems(args.NewAddedSources);
        }

        /// <summary>A task item per source not listed yet, mapped by the first profile it takes; the first becomes active when none is.</summary>
        public void AddTaskItems(IEnumerable<IAddDataSource> sources)
        {
            foreach (IAddDataSource source in sources)
            {
                if (TaskItemList.Any(i => ReferenceEquals(i.Source, source)))
                {
                    continue;
                }
                var item = new AddDataTaskItemContext(this) { Source = source };
                item.LoadProfile(Profiles);
                TaskItemList.Add(item);
                if (_activeTaskItem == null)
                {
                    ActiveTaskItem = item;
                }
            }
        }

        /// <summary>Offers a profile to the sources listed and to those added later.</summary>
        public void AddProfile(AddDataProfileSchema profile)
        {
            var holder = new ProfileHolder(profile);
            Profiles.Add(holder);
            foreach (AddDataTaskItemContext item in TaskItemList)
            {
                if (holder.IsReferenced)
                {
                    break;
                }
                item.LoadProfile(new ObservableCollection<ProfileHolder> { holder });
                item.UpdateMappingWarningIcon();
            }
        }

        /// <summary>Removes the item; unless <paramref name="keepSource"/>, its plug-in drops the source too.</summary>
        public void RemoveTaskItem(AddDataTaskItemContext item, bool keepSource)
        {
            if (!TaskItemList.Remove(item))
            {
                return;
            }
            if (!keepSource && item.Plugin != null)
            {
                item.Plugin.RemoveDataSources(new List<IAddDataSource> { item.Source });
            }
            if (ReferenceEquals(_activeTaskItem, item))
            {
                ActiveTaskItem = TaskItemList.FirstOrDefault();
            }
        }

        /// <summary>Adds a second source of the item's data store, made by its plug-in's factory, for a mapping of its own.</summary>
        public void DuplicateTaskItem(AddDataTaskItemContext item)
        {
            if (item == null || item.Source == null || !item.Source.IsDuplicatable || item.Plugin == null)
            {
                return;
            }
            IAddDataSource source = item.Source;
            var profile = new AddDataProfileSchema
            {
                DataSource = item.Plugin.AddDataSourceType.FullName,
                ProviderName = source.ConnectionInfo.ProviderName,
                SafeConnectionString = source.ConnectionInfo.SafeConnectionString,
                Identifier = source is FdoFeatureSource ? ((FdoFeatureSource)source).Identifier.ToString() : null
            };
            IAddDataSource copy = new DataSourceFactory(new[] { item.Plugin.AddDataSourceType }, false).CreateDataSource(profile);
            copy.Description = source.Description;
            _pluginManager.RegisterNewSources(item.Plugin, new List<IAddDataSource> { copy });
        }

        /// <summary>
        /// Writes the mapped sources into the active target: the target plug-in's pre exchange step, the exchange, and
        /// its post exchange step (also when the exchange fails). Nothing is written when no source is mapped.
        /// </summary>
        public AddDataManager Exchange()
        {
            AddDataTargetPlugIn targetPlugIn = TargetPlugIn;
            if (targetPlugIn == null)
            {
                throw new AddDataException(Properties.Resources.TargetPluginUnavailable);
            }
            var manager = new AddDataManager(TaskItemList.Select(i => i.Source).Where(s => s.IsSchemaMappingValid), targetPlugIn.DataTarget)
            {
                ValidateExchange = targetPlugIn.IsRunValidateChecked,
                Logger = new DataExchangeLogger()
            };
            if (manager.DataSources.Count == 0)
            {
                return manager;
            }
            if (targetPlugIn.IsPreviewForExtractChecked && !FeatureExtractionHelper.PreviewForExtract(manager, null))
            {
                return manager;
            }
            targetPlugIn.PreExchange(manager);
            try
            {
                manager.Exchange();
            }
            finally
            {
                targetPlugIn.PostExchange(manager);
            }
            return manager;
        }

        /// <summary>Stops following the plug-in manager.</summary>
        public void Detach()
        {
            _pluginManager.DataSourceAdded -= OnDataSourceAdded;
        }
    }
}
