/*
 * Keeps one plug-in registry per open document, keyed by document ID in a static map.
 * RegisterDocument creates or reuses the manager for a document; Instance and GetPluginManager
 * only look up the manager for the active or a given document and never create one. Inside a
 * manager, Register instantiates plug-in types by full type name, records which source type each
 * source plug-in handles, and gives each target plug-in a target, making the first one active. The
 * lookup methods then resolve plug-ins from sources, source types or targets. Changes of the
 * active source or target, newly added sources and UI refresh requests are published as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;


namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// The class handles creating, registering and managing the plugins.
    /// </summary>
    public class PluginManager
    {
        /// <summary>
        /// Active source and target should be changed through the properties below so that the
        /// change events fire.
        /// </summary>
        private IAddDataSource _activeSource = null;
        private IAddDataTarget _activeTarget = null;
        /// <summary>
        /// Plug-in instances keyed by the full name of their type, so there is at most one instance
        /// per type name.
        /// </summary>
        private Dictionary<string, AddDataPlugIn> _registeredPlugIns = null;
        /// <summary>
        /// Maps each data source type to the plug-in type that handles it; Register and Unregister
        /// fill and empty it for source plug-ins only.
        /// </summary>
        private Dictionary<Type, Type> _sourceType2PluginType = null;
        /// <summary>
        /// Shared by all managers and created lazily by whichever static member runs first.
        /// </summary>
        private static Dictionary<string, PluginManager> _instances;

        private PluginManager()
        {
            _registeredPlugIns = new Dictionary<string, AddDataPlugIn>();
            _sourceType2PluginType = new Dictionary<Type, Type>();
            FileSourceOpenFileFilterIndex = -1;
            FileSourceOpenFileFilterString = null;
        }

        /// <summary>
        /// Builds a new list on each read by filtering the registered plug-ins to source plug-ins,
        /// in dictionary enumeration order; changing the list does not affect the registry.
        /// </summary>
        public ICollection<AddDataSourcePlugIn> SourcePlugIns
        {
            get
            {
                List<AddDataSourcePlugIn> sourcePlugIns = new List<AddDataSourcePlugIn>();
                foreach (var source in _registeredPlugIns.Values)
                {
                    var pluginSource = source as AddDataSourcePlugIn;
                    if (pluginSource != null)
                    {
                        sourcePlugIns.Add(pluginSource);
                    }
                }
                return sourcePlugIns;
            }
        }

        /// <summary>
        /// Same filtering for target plug-ins, but the list is sorted with the default comparer of
        /// AddDataTargetPlugIn before it is returned.
        /// </summary>
        public ICollection<AddDataTargetPlugIn> TargetPlugIns
        {
            get
            {
                List<AddDataTargetPlugIn> targetPlugIns = new List<AddDataTargetPlugIn>();
                foreach (var target in _registeredPlugIns.Values)
                {
                    var pluginTarg = target as AddDataTargetPlugIn;
                    if (pluginTarg != null)
                    {
                        targetPlugIns.Add(pluginTarg);
                    }
                }
                targetPlugIns.Sort();
                return targetPlugIns;
            }
        }

        /// <summary>
        /// Gets the plugin manager of the active document.
        /// </summary>
        public static PluginManager Instance 
        {
            get
            {
                // Lazy creation here only makes sure the map exists. The getter returns null when
                // no application is active, and also until RegisterDocument has run for the active
                // document.
                if (_instances == null)
                {
                    _instances = new Dictionary<string, PluginManager>();
                }
                var app = Autodesk.Map.IM.Forms.Application.Active;
                if (app == null)
                    return null;
                Autodesk.Map.IM.Forms.Document document = app.Documents.Active;
                return GetPluginManager(document);
            }
        }

        public IAddDataTarget ActiveTarget
        {
            get { return _activeTarget; }
            set
            {
                var oldValue = _activeTarget;
                _activeTarget = value;
                // The field is updated before the event, so handlers reading ActiveTarget already
                // see the new value; assigning the same reference again raises nothing.
                if (ActiveTargetChanged != null && !ReferenceEquals(oldValue, _activeTarget))
                {
                    ActiveTargetChanged(this, new ActiveTargetChangedArgs() { OldValue = oldValue, NewValue = _activeTarget });
                }
            }
        }

        public IAddDataSource ActiveSource
        {
            get { return _activeSource; }
            set
            {
                // Same pattern as ActiveTarget: handlers see the new value in the property and get
                // the old one in the event args.
                var oldValue = _activeSource;
                _activeSource = value;
                //to prevent unnecessary events
                if (ActiveSourceChanged != null && !ReferenceEquals(oldValue, _activeSource))
                {
                    ActiveSourceChanged(this, new ActiveSourceChangedArgs() { OldValue = oldValue, NewValue = _activeSource });
                }
            }
        }

        /// <summary>
        /// Repeated calls for the same document ID return the manager created by the first call,
        /// with its plug-ins and active selections intact. Unlike GetPluginManager, this method
        /// does not reject an empty ID.
        /// </summary>
        [NotNull]
        public static PluginManager RegisterDocument([NotNull] Autodesk.Map.IM.Forms.Document document)
        {
            if (_instances == null)
            {
                _instances = new Dictionary<string, PluginManager>();
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            string id = document.Id;
            PluginManager instance;
            if (!_instances.TryGetValue(id, out instance))
            {
                _instances.Add(id, instance = new PluginManager());
            }
            return instance;
        }

        /// <summary>
        /// Drops the document's manager from the map without calling any cleanup on its plug-ins or
        /// sources; an unknown or null document is ignored.
        /// </summary>
        public static void UnregisterDocument(Autodesk.Map.IM.Forms.Document document)
        {
            if (_instances == null || document == null)
            {
                return;
            }
            if (_instances.ContainsKey(document.Id))
            {
                _instances.Remove(document.Id);
            }
        }

        /// <summary>
        /// Lookup only: returns null when nothing has been registered yet, when the document is
        /// null or its ID is empty, or when no manager exists for that ID.
        /// </summary>
        public static PluginManager GetPluginManager(Autodesk.Map.IM.Forms.Document document)
        {
            if (_instances == null || document == null)
            {
                return null;
            }
            string id = document.Id;
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (!_instances.ContainsKey(id))
            {
                return null;
            }
            return _instances[id];
        }

        /// <summary>
        /// Matching is by full type name, so two types with the same namespace and name in
        /// different assemblies count as the same plug-in.
        /// </summary>
        public bool IsRegistered(Type plugInType)
        {
            return (_registeredPlugIns.ContainsKey(plugInType.FullName));
        }

        public AddDataPlugIn FindRegistered(Type plugInType)
        {
            AddDataPlugIn plugIn = null;
            if (_registeredPlugIns.TryGetValue(plugInType.FullName, out plugIn))
            {
                return plugIn;
            }
            return null;
        }

        /// <summary>
        /// Returns null and changes nothing for a null type or an already registered type name; it
        /// also returns null when the created object is not an AddDataPlugIn.
        /// Activator.CreateInstance needs a public parameterless constructor on the type.
        /// </summary>
        public AddDataPlugIn Register(Type plugInType)
        {
            if (plugInType == null)
            {
                return null;
            }
            if (_registeredPlugIns.ContainsKey(plugInType.FullName))
            {
                return null;
            }
            AddDataPlugIn plugIn = Activator.CreateInstance(plugInType) as AddDataPlugIn;
            if (plugIn == null)
            {
                return null;
            }
            _registeredPlugIns.Add(plugInType.FullName, plugIn);
            //
            //Create target if this is a target plug in
            //
            if (plugIn is AddDataSourcePlugIn)
            {
                // A source plug-in is indexed by the source type it declares. Because
                // Dictionary.Add is used, a second source plug-in declaring the same source type
                // throws ArgumentException.
                var sourcePlugIn = plugIn as AddDataSourcePlugIn;
                _sourceType2PluginType.Add(sourcePlugIn.AddDataSourceType, sourcePlugIn.GetType());
            }
            else if (plugIn is AddDataTargetPlugIn)
            {
                var targetPlugIn = plugIn as AddDataTargetPlugIn;
                // A target plug-in gets its target now. The first target registered becomes active
                // and raises ActiveTargetChanged; later ones become active only when set
                // explicitly.
                IAddDataTarget target = targetPlugIn.CreateTarget();
                targetPlugIn.DataTarget = target;
                if (ActiveTarget == null)
                {
                    ActiveTarget = target;
                }
            }
            return plugIn;
        }

        /// <summary>
        /// Removal uses the runtime type name of the given instance, so any instance of a
        /// registered type removes the registered one. ActiveSource and ActiveTarget are left
        /// unchanged even if they belong to this plug-in.
        /// </summary>
        public void Unregister(AddDataPlugIn plugIn)
        {
            if (plugIn == null)
            {
                return;
            }
            if (_registeredPlugIns.ContainsKey(plugIn.GetType().FullName))
            {
                if (plugIn is AddDataSourcePlugIn)
                {
                    var sourcePlugIn = plugIn as AddDataSourcePlugIn;
                    _sourceType2PluginType.Remove(sourcePlugIn.AddDataSourceType);
                }
                _registeredPlugIns.Remove(plugIn.GetType().FullName);
            }
        }

        /// <summary>
        /// Calls RemoveDataSources with null on every registered source plug-in; each plug-in
        /// decides what null means.
        /// </summary>
        public void CleanupSources()
        {
            foreach (AddDataSourcePlugIn plugIn in SourcePlugIns)
            {
                plugIn.RemoveDataSources(null);
            }
        }

        /// <summary>
        /// Sources are handed to the plug-in first, and then the same list instance is passed to
        /// DataSourceAdded subscribers; nothing happens when either argument is null.
        /// </summary>
        public void RegisterNewSources(AddDataSourcePlugIn plugIn, IList<IAddDataSource> sources)
        {
            if (plugIn != null && sources != null)
            {
                plugIn.AddDataSources(sources);
                if (DataSourceAdded != null)
                {
                    DataSourceAdded(new DataSourceAddedEventArgs() { NewAddedSources = sources });
                }
            }
        }

        /// <summary>
        /// Uses the exact runtime type of the source, so a subclass of a registered source type
        /// finds no plug-in.
        /// </summary>
        public AddDataSourcePlugIn GetSourcePluginBySourceType(IAddDataSource source)
        {
            return GetSourcePluginBySourceType(source.GetType());
        }

        /// <summary>
        /// Two-step lookup: source type to plug-in type, then plug-in type name to the registered
        /// instance; the result is null when either step finds nothing.
        /// </summary>
        public AddDataSourcePlugIn GetSourcePluginBySourceType(Type sourceType)
        {
            AddDataSourcePlugIn sourcePlugIn = null;
            if (!_sourceType2PluginType.ContainsKey(sourceType))
            {
                return null;
            }
            Type pluginType = _sourceType2PluginType[sourceType];
            if (pluginType != null)
            {
                if (_registeredPlugIns.ContainsKey(pluginType.FullName))
                {
                    sourcePlugIn = _registeredPlugIns[pluginType.FullName] as AddDataSourcePlugIn;
                }
            }
            return sourcePlugIn;
        }

        /// <summary>
        /// Compares the full name of each plug-in's declared source type, scanning source plug-ins
        /// in enumeration order, and returns the first match.
        /// </summary>
        public AddDataSourcePlugIn GetSourcePluginBySourceType(string sourceTypeName)
        {
            AddDataSourcePlugIn sourcePlugIn = null;
            foreach (AddDataSourcePlugIn plugIn in SourcePlugIns)
            {
                if (plugIn != null && plugIn.AddDataSourceType != null
                    && plugIn.AddDataSourceType.FullName == sourceTypeName)
                {
                    sourcePlugIn = plugIn;
                    break;
                }
            }
            return sourcePlugIn;
        }

        /// <summary>
        /// Returns the first source plug-in whose DataSources contains the given source, as decided
        /// by that collection's Contains.
        /// </summary>
        public AddDataSourcePlugIn GetSourcePlugin(IAddDataSource dataSource)
        {
            if (dataSource != null)
            {
                ICollection<AddDataSourcePlugIn> sourcePlugIns = SourcePlugIns;
                foreach (AddDataSourcePlugIn sourcePlugIn in sourcePlugIns)
                {
                    if (sourcePlugIn.DataSources.Contains(dataSource))
                    {
                        return sourcePlugIn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both operands are typed as the IAddDataTarget interface, so == here is a reference
        /// comparison.
        /// </summary>
        public AddDataTargetPlugIn GetTargetPlugin(IAddDataTarget dataTarget)
        {
            if (dataTarget != null)
            {
                ICollection<AddDataTargetPlugIn> targetPlugIns = TargetPlugIns;
                foreach (AddDataTargetPlugIn targetPlugIn in targetPlugIns)
                {
                    if (targetPlugIn.DataTarget == dataTarget)
                    {
                        return targetPlugIn;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flattens the sources of all source plug-ins into a new list, in SourcePlugIns order.
        /// </summary>
        public ICollection<IAddDataSource> GetDataSource()
        {
            List<IAddDataSource> sources = new List<IAddDataSource>();
            ICollection<AddDataSourcePlugIn> sourcePlugIns = SourcePlugIns;
            foreach (AddDataSourcePlugIn sourcePlugIn in sourcePlugIns)
            {
                sources.AddRange(sourcePlugIn.DataSources);
            }
            return sources;
        }
        /// <summary>
        /// Prepares the progress display for an import. It sets the dialog texts, sizes the
        /// sub-task bar by the number of sources, and gives every source that has a schema mapping
        /// its own bar. Sources without a schema mapping get no entry in the returned map.
        /// </summary>
        public  Dictionary<IAddDataSource, ProgressBarContext> FillProgressContent(AddDataContext cxt, 
            ProgressDisplayContext progDisContext, AddDataManager mgr)
        {
            ICollection<IAddDataSource> sources = GetDataSource();
            var sourcePlugIns = SourcePlugIns;
            progDisContext.Title = Properties.Resources.AddData;
            progDisContext.Description = Properties.Resources.PreparingForDataImport;
            progDisContext.SubTaskContext.Value = 0;
            progDisContext.SubTaskContext.Maximum = sources.Count;
            progDisContext.OverallContext.Information = Properties.Resources.ConvertingToIM;
            progDisContext.OverallContext.Value = 0;
            Dictionary<IAddDataSource, ProgressBarContext> sourcePgContextMap = new Dictionary<IAddDataSource, ProgressBarContext>();
            foreach(var sourcePlugIn in sourcePlugIns)
            {
                // Advances once per source plug-in.
                progDisContext.SubTaskContext.Value += 1;   
                foreach (IAddDataSource src in sourcePlugIn.DataSources)
                {
                    if (mgr.IsSchemaMappingSet(src))
                    {
                        sourcePgContextMap.Add(src, new ProgressBarContext());

                        sourcePgContextMap[src].Information = src.Description;
                        sourcePgContextMap[src].Value = 0;
                        // Allows one step per mapping class plus one. The overall bar adds these
                        // to its current Maximum, which this method does not reset.
                        sourcePgContextMap[src].Maximum = src.SchemaMapping.MappingClasses.Count + 1;

                        progDisContext.OverallContext.Maximum += sourcePgContextMap[src].Maximum;
                    }
                }
            }
            // The total is doubled: starting from Maximum 0, two mapped sources with 3 and 4
            // mapping classes give 4 + 5 = 9, then 18.
            progDisContext.OverallContext.Maximum *= 2;
            return sourcePgContextMap;
        }

        /// <summary>
        /// Raises RefreshUserInterfaceEvent only when there is a subscriber.
        /// </summary>
        public void FireRefreshUserInterfaceEvents()
        {
            if (RefreshUserInterfaceEvent != null)
            {
                RefreshUserInterfaceEvent();
            }
        }

        /// <summary>
        /// Raised by FireRefreshUserInterfaceEvents so that the user interface can update itself.
        /// </summary>
        public event RefreshCallingInterfaceCallback RefreshUserInterfaceEvent;

        /// <summary>
        /// RegisterNewSources raises DataSourceAdded; the ActiveSource and ActiveTarget setters
        /// raise the two change events.
        /// </summary>
        public event DataSourceAddedCallback DataSourceAdded;
        public event ActiveSourceChangedEvent ActiveSourceChanged;
        public event ActiveTargetChangedEvent ActiveTargetChanged;

        public int FileSourceOpenFileFilterIndex { get; set; }

        public string FileSourceOpenFileFilterString { get; set; }

        public delegate void ActiveSourceChangedEvent(object sender, ActiveSourceChangedArgs e);

        public delegate void ActiveTargetChangedEvent(object sender, ActiveTargetChangedArgs e);

        public delegate void DataSourceAddedCallback(DataSourceAddedEventArgs args);

        public delegate void RefreshCallingInterfaceCallback();
    }

    /// <summary>
    /// Carries the list passed to RegisterNewSources.
    /// </summary>
    public class DataSourceAddedEventArgs : EventArgs
    {
        public IList<IAddDataSource> NewAddedSources { get; set; }
    }
}
