using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Annotations;

using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using System;
using Autodesk.Map.IM.Forms;


namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// Class performs data activation in UI.
    /// This is the source of data for tree view control.
    /// Provides operations to update data according to user actions in display properties dialog
    /// </summary>
    public class DisplayModelTreeViewData : NotifyChangeData
    {
        private IDisplayModel displayModel;

        private readonly ISettings settings;

        //saved in map order | should not be modified outside
        private readonly ObservableCollection<MapNodeData> maps;

        //saved in layer order | should not be modified outside
        private readonly ObservableCollection<LayerNodeData> layers;
        //saved for needs of Switch data view operation which mustn't destroy selection state of tree view items | should not be modified outside
        private readonly ObservableCollection<INodeSelected> selectedNodes;

        //used to notify LayerPropertyList of selected item types of tree structure
        private DataView currentView;

        //bind to datagrid in the right panel of display properties layout
        //this property is destroyed and recreated when DisplayModel attribute changes
        private readonly LayerPropertyList propertyItemList;

        //applied when DisplayModel attribute has been changed
        //indicates whether some changes have been applied through graphical interface
        //this property is destroyed and recreated when DisplayModel attribute changes
        private bool treeViewDataModified;

        //notifies collection Maps was changed <-||- subscribe to know about changes
        public event NotifyCollectionChangedEventHandler MapsChanged;

        //notifies collection Layers was changed <-||- subscribe to know about changes
        public event NotifyCollectionChangedEventHandler LayersChanged;

        //notifies collection SelectedNodes was changed <-||- subscribe to know about changes
        public event NotifyCollectionChangedEventHandler SelectedNodesChanged;

        private void LoadDisplayModel(IDisplayModel model)
        {
            displayModel = model;

            //the below are not actually needed,
            //but they avoid unneccesary updates of the following observable collections
            //BE AWARE when commenting these lines
            Maps.CollectionChanged -= MapsCollectionChanged;
            layers.CollectionChanged -= LayersCollectionChanged;

            maps.Clear();
            layers.Clear();
            selectedNodes.Clear();

            MapNodeData mapNode;
            foreach (IDisplayModelMap map in model.Maps)
            {
                mapNode = new MapNodeData(map);
                maps.Add(mapNode);
                foreach (IDisplayModelMapLayer layer in map.Layers)
                {
                    //propertyItemList must be fixed length
                    //after loading display model it must be refilled
                    //with new data (keep same layer items reference)
                    layers.Add(
                        new LayerNodeData(layer, propertyItemList)
                            {
                                MapNode = mapNode
                            }
                        );
                }
            }
            //show initially | should not change a state of treeView representation
            if (MapsChanged != null)
            {
                MapsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            if (LayersChanged != null)
            {
                LayersChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            //the below have been unsubscribed above
            //MUST BE AWARE when removing below
            Maps.CollectionChanged += MapsCollectionChanged;
            layers.CollectionChanged += LayersCollectionChanged;
        }

        internal bool MapNameExists(string newMapName)
        {
            // Map names are unique regardless of case, using invariant-culture comparison.
            return maps.Any(map => map.MapName.Equals(newMapName, StringComparison.InvariantCultureIgnoreCase));
        }
        internal bool LayerNameExists(LayerNodeData layerNode, string newLayerName)
        {
            // Layer names only need to be unique within the layer's own map, again regardless of
            // case.
            var subLayers = layers.Where(layer => ReferenceEquals(layer.MapNode, layerNode.MapNode));
            return subLayers.Any(layer => layer.LayerName.Equals(newLayerName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Constructor.
        /// Obtains settings object and
        /// Creates default display model
        /// Does NOT show built in display properties dialog
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If current application is null reference or no ISettings service registered
        /// </exception>
        public DisplayModelTreeViewData()
        {
            Autodesk.Map.IM.Forms.Application currentApp =  Autodesk.Map.IM.Forms.Application.Active;

            if(ReferenceEquals(null, currentApp))
            {
                throw new InvalidOperationException("No active application found.");
            }

            settings = currentApp.Services.GetService<ISettings>();
            if(ReferenceEquals(null, settings))
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            // The collections and the handlers must exist before LoadDisplayModel, which clears
            // and refills them.
            IDisplayModel model = DisplayModelFactory.Create(settings);
            displayModel = model;

            treeViewDataModified = false;

            maps = new ObservableCollection<MapNodeData>();
            layers = new ObservableCollection<LayerNodeData>();
            selectedNodes = new ObservableCollection<INodeSelected>();

            propertyItemList = new LayerPropertyList();

            // selectedNodes keeps its handler permanently. LoadDisplayModel only detaches the maps
            // and layers handlers.
            Maps.CollectionChanged += MapsCollectionChanged;
            layers.CollectionChanged += LayersCollectionChanged;
            selectedNodes.CollectionChanged += SelectedNodesCollectionChanged;
            
            LoadDisplayModel(model);
        }

        private void LayersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (LayersChanged != null)
            {
                LayersChanged(maps, e);
            }
        }

        private void MapsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (MapsChanged != null)
            {
                MapsChanged(layers, e);
            }
        }

        private void SelectedNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SelectedNodesChanged != null)
            {
                SelectedNodesChanged(selectedNodes, e);
            }
        }

        #region Properties
        
        /// <summary>
        /// Gets exception if null reference passed in value
        /// setter recreates all necessary observable collections that tree control is bound to
        /// Important note: raises non-default event - containers content redesigned
        /// </summary>
        /// <exception cref="ArgumentNullException">If value passed in is NULL</exception>
        public IDisplayModel DisplayModel
        {
            get
            {
                return displayModel;
            }

            set
            {
                // A null model throws here before any collection is cleared, so the current data
                // stays intact.
                if(ReferenceEquals(null, value))
                {
                    throw new ArgumentNullException(
                        "value", 
                        "Passed in value of 'DisplayModel' property cannot be of null reference"
                        );
                }

                LoadDisplayModel(value);
                // Loading a model counts as the unmodified starting state.
                TreeViewDataModified = false;
            }
        }
        /// <summary>
        /// Getter must return non-null value
        /// Does not provide unchanging collection
        /// should be NotifyCollectionChanged and reporting from outside
        /// All content changes reported via Property changed
        /// </summary>
        public ObservableCollection<MapNodeData> Maps
        {
            get
            {
                return maps;
            }
        }
        
        /// <summary>
        /// Does not provide unchanging collection
        /// should be NotifyCollectionChanged and reporting from outside
        /// All content changes reported via Property changed
        /// </summary>
        public ObservableCollection<LayerNodeData> Layers
        {
            get
            {
                return layers;
            }
        }
        /// <summary>
        /// Does not provide unchanging collection
        /// should be NotifyCollectionChanged and reporting from outside
        /// All content changes reported via Property changed
        /// </summary>
        public ObservableCollection<INodeSelected> SelectedNodes
        {
            get
            {
                return selectedNodes;
            }
        }

        /// <summary>
        /// Current view determines the content of LayerPropertyItems and SelectedNodes
        /// These observable collections allows tree view presenter and property view presenter
        /// be up to date with selected and activated items
        /// setter requires not null currentView field
        /// </summary>
        public DataView View
        {
            get
            {
                return currentView;
            }
            set
            {
                // The value must not be null, because the setter calls into it right away.
                currentView = value;
                //spread selection state on child nodes
                currentView.UpdateChildNodes();
                // The shared property list takes the items of the new view.
                propertyItemList.LayerItems = View.LayerPropertyItems;
            }
        }

        public LayerPropertyList LayerSource
        {
            get
            {
                return propertyItemList;
            }
        }    

        /// <summary>
        /// Needed to gui save custom displaymodel definition
        ///(In the case only when actually any changes has been done and
        /// view in tree control is in the default sorted by map state)
        /// getter cannot return null value
        /// </summary>
        internal bool TreeViewDataModified
        {
            get
            {
                return treeViewDataModified;
            }
            private set
            {
                treeViewDataModified = value;
            }
        }
        
        #endregion
        #region Methods
        public void ClearSelection()
        {
            //deselect all previously selected items
            foreach (var selectedNode in selectedNodes)
            {
                // Every node is deselected before the list is cleared, so the tree's selection
                // markers match the empty list.
                selectedNode.IsSelectedState = false;
            }
            selectedNodes.Clear();
        }

        public void RenameMap(MapNodeData mapNode, string newName)
        {
            mapNode.MapName = newName;
            //BEWARE!
            //the map name has been changed but position of map node in maps collection is the same
            //so this replace operation re-sorts map tree view control if sortorder by map is current
            int index = maps.IndexOf(mapNode);
            // Assigning the same node back raises a Replace event with the old and new item being
            // the same node, which makes the draw-order view re-sort the map.
            maps[index] = mapNode;
            
            //override mapname in properties layout
            foreach (LayerNodeData layerNode in mapNode.ChildNodes)
            {
                // Keeps the map name shown in the property grid in line with the tree.
                layerNode.PropertyItem.MapName = newName;
            }

            TreeViewDataModified = true;
        }
        public void RenameLayer(LayerNodeData layerNode, string newName)
        {
            layerNode.LayerName = newName;
            //BEWARE!
            //the layer name has been changed but the position in layer is the same
            //so this replace operation does NOT re-sort layer tree view control
            int index = layers.IndexOf(layerNode);
            // Raises Replace so the view refreshes the node. The view puts it back at the same
            // child position, so no reordering happens.
            layers[index] = layerNode;
            TreeViewDataModified = true;
        }

        public void RemoveMapWithLayers(MapNodeData mapNode)
        {
            //copy below is needed because following removal modifies the enumerated collection
            LayerNodeData[] subLayers = layers.Where(layer => ReferenceEquals(layer.MapNode, mapNode)).ToArray();

            // Layers are removed before the map so the view still finds the map's child list while
            // each layer is removed.
            foreach (var layer in subLayers)
            {
                RemoveLayer(layer);
            }

            Maps.Remove(mapNode);
            
            // Removing a node that is not selected has no effect.
            selectedNodes.Remove(mapNode);

            TreeViewDataModified = true;
        }

        public void RemoveLayer(LayerNodeData layerNode)
        {
            layers.Remove(layerNode);
            selectedNodes.Remove(layerNode);
            TreeViewDataModified = true;
        }

        public void AddLayerToMap(MapNodeData mapNode, LayerNodeData layerNode)
        {
            //order of these four lines is important
            layerNode.MapNode = mapNode;

            // The new layer goes right after the map's last layer so each map's layers stay
            // contiguous. If the map has no layers yet, it is appended at the end of the
            // collection.
            int insertAtIndex;
            var subLayers = layers.Where(layer => ReferenceEquals(layer.MapNode, mapNode));
            if (subLayers.Count() == 0)
            {
                insertAtIndex = layers.Count;
            }
            else
            {
                LayerNodeData lastLayer = subLayers.Last();
                insertAtIndex = layers.IndexOf(lastLayer) + 1;
            }
            layers.Insert(insertAtIndex, layerNode);

            // View must already be set, or this call throws a NullReferenceException.
            View.UpdateChildNodes();

            TreeViewDataModified = true;
        }
        public void AddMapWithLayers(MapNodeData mapNode, IEnumerable<LayerNodeData> layerNodes)
        {
            // The map is added first so the view has a child list for it before its layers arrive.
            maps.Add(mapNode);

            foreach (var layerNode in layerNodes)
            {
                //override mapname in properties layout
                layerNode.PropertyItem.MapName = mapNode.MapName;

                // Appending keeps this map's layers contiguous at the end of the draw order.
                layers.Add(layerNode);
            }
            
            //update child node data in current view
            View.UpdateChildNodes();

            TreeViewDataModified = true;
        }
        #region Change draw order

        /// <summary>
        /// Moves each selected run of this map's layers one step toward the top by taking the
        /// unselected layer just above the run and reinserting it below the run. The scan goes from
        /// the map's last layer up to its first. Example: map layers at indices 2..5 with 4 and 5
        /// selected. The run starts at 5, so insertIndex is 5. Layer 3 is the first unselected one
        /// above it, so it moves to index 5 and the run is now 3 and 4. A run that already touches
        /// the map's first layer has no unselected layer above it and stays put. The layers are
        /// moved with Remove and Insert, never Move, because DrawOrderView throws on a Move action.
        /// </summary>
        public void MoveLayersUp(MapNodeData map)
        {
            var nodesInMap = layers.Where(node => ReferenceEquals(node.MapNode, map));
            // First and Last throw InvalidOperationException when the map has no layers, so a map
            // with at least one layer is a precondition. Both searches also assume the map's
            // layers sit next to each other in the layers collection.
            LayerNodeData mostUpNode = nodesInMap.First();
            LayerNodeData mostDownNode = nodesInMap.Last();
            int curUpIndex = layers.IndexOf(mostUpNode);
            int curDownIndex = layers.IndexOf(mostDownNode);
            int insertIndex = curDownIndex;
            bool isTwoSequencesFound = false;
            for (int ct = curDownIndex; ct >= curUpIndex; ct--)
            {
                if (layers[ct].IsSelectedState && !isTwoSequencesFound)
                {
                    isTwoSequencesFound = true;
                    insertIndex = ct;
                }
                else if (!layers[ct].IsSelectedState && isTwoSequencesFound)
                { 
                    isTwoSequencesFound = false;
                }
                else
                {
                    continue;
                }
                if (!isTwoSequencesFound)
                {
                    var node = layers[ct];
                    layers.Remove(node);
                    layers.Insert(insertIndex, node);
                    TreeViewDataModified = true;
                }
            }
        }
        /// <summary>
        /// Mirror of MoveLayersUp. The scan goes from the map's first layer down, and the
        /// unselected layer just below each selected run is moved above the run. Example: layers at
        /// 2..5 with 2 and 3 selected. The run starts at 2, layer 4 is moved to index 2, and the
        /// run ends at 3 and 4.
        /// </summary>
        public void MoveLayersDown(MapNodeData map)
        {
            var nodesInMap = layers.Where(node => ReferenceEquals(node.MapNode, map));
            LayerNodeData mostUpNode = nodesInMap.First();
            LayerNodeData mostDownNode = nodesInMap.Last();
            int curUpIndex = layers.IndexOf(mostUpNode);
            int curDownIndex = layers.IndexOf(mostDownNode);
            int insertIndex = curUpIndex;
            bool isTwoSequencesFound = false;
            for (int ct = curUpIndex; ct <= curDownIndex; ct++)
            {
                if (layers[ct].IsSelectedState && !isTwoSequencesFound)
                {
                    isTwoSequencesFound = true;
                    insertIndex = ct;
                }
                else if (!layers[ct].IsSelectedState && isTwoSequencesFound)
                {
                    isTwoSequencesFound = false;
                }
                else
                {
                    continue;
                }
                if (!isTwoSequencesFound)
                {
                    var node = layers[ct];
                    layers.Remove(node);
                    layers.Insert(insertIndex, node);
                    TreeViewDataModified = true;
                }
            }
        }
        #endregion

        [NotNull]
        public IDisplayModel SaveToDisplayModel(bool deepCopy)
        {
            // Builds a new model instead of changing displayModel.
            IDisplayModel saveModel = DisplayModelFactory.Create(settings);

            foreach (var mapNode in maps)
            {
                // When deepCopy is true, new map and layer objects are created. Otherwise the
                // nodes' save methods are used.
                IDisplayModelMap map =  deepCopy ? mapNode.SaveToNewDisplayModelMap() : mapNode.SaveToDisplayModelMap();
                // The map's layers are dropped and added again from the layers collection, so the
                // saved order follows the edited draw order.
                map.RemoveAllLayers();
                
                //can be required because after DeepCopy function Definition can be null reference
                if (map.Definition == null)
                {
                    map.Definition = new DisplayModelManagement.Schema.DisplayModelMap();
                }

                IEnumerable<LayerNodeData> subLayers = layers.Where(layer => ReferenceEquals(layer.MapNode, mapNode));
                foreach (var layerNode in subLayers)
                {
                    IDisplayModelMapLayer layer;
                    if (deepCopy)
                    {
                        layer = layerNode.SaveToNewDisplayModelMapLayer(true);
                    }
                    else
                    {
                        layer = layerNode.SaveToDisplayModelMapLayer();
                    }

                    map.AddLayer(layer);
                }
                saveModel.AddMap(map);
            }
            return saveModel;
        }
        #endregion
    }
    /// <summary>
    /// Represents tree view with all draw layers presented in display definition
    /// </summary>
    public class DrawOrderView : DataView
    {
        public DrawOrderView(DisplayModelTreeViewData data) : base(data) { }

        /// <summary>
        /// Returns the first position whose map name is greater than or equal to the given name,
        /// ignoring case with the current culture. Example: for [Alpha, Gamma], Beta returns 1 and
        /// Alpha returns 0, so an equal name goes before the existing one. If no name qualifies,
        /// the result is Count, which means append.
        /// </summary>
        private int FindIndexToInsert(MapNodeData node)
        { 
            for(int position = 0; position < rootNodesCollection.Count ; position++)
            {
                MapNodeData treeViewNode = rootNodesCollection[position];
                //insert before
                if (String.Compare(treeViewNode.MapName, node.MapName, true, System.Globalization.CultureInfo.CurrentCulture) >= 0)
                {
                    return position;
                }
            }
            return rootNodesCollection.Count;
        }
        protected override void PopulateNodesData()
        {
            rootNodesCollection.Clear();
            modelData.Clear();

            //do not destroy the structure of draw order sourceData
            var listSortedByMap = new ObservableCollection<MapNodeData>(sourceData.Maps);
            IEnumerable<MapNodeData> maps = listSortedByMap.OrderBy(map => map.MapName);

            foreach (MapNodeData mapNode in maps)
            {
                rootNodesCollection.Add(mapNode);
                IEnumerable<LayerNodeData> layers = sourceData.Layers.Where(layer => ReferenceEquals(layer.MapNode, mapNode));
                var childItems = new ObservableCollection<INodeSelected>();
                foreach (LayerNodeData child in layers)
                {
                    childItems.Add(child);
                }
                // modelData is keyed by MapNodeData reference, and each child list keeps the draw
                // order of sourceData.Layers.
                modelData.Add(mapNode, childItems);
            }
        }
        protected override void SourceDataChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    PopulateNodesData();
                    break;
                    #region Sort Map (alphabetically) when new map appended
                case NotifyCollectionChangedAction.Add:
                    // ObservableCollection raises Add, Remove and Replace for a single item, so
                    // only the first entry of NewItems or OldItems is read.
                    if (e.NewItems[0] is MapNodeData)
                    {
                        MapNodeData map = (MapNodeData)e.NewItems[0];

                        //insert in specific position (always layers are sorted)
                        int position;
                        // Inserts before the first map whose name compares greater than or equal
                        // to the new name, ignoring case, which keeps the root nodes sorted.
                        for (position = 0; position < rootNodesCollection.Count;position++)
                        {
                            MapNodeData treeViewNode = rootNodesCollection[position];
                            //insert before
                            if(String.Compare(treeViewNode.MapName, map.MapName, true, System.Globalization.CultureInfo.CurrentCulture) >= 0)
                            {
                                rootNodesCollection.Insert(position, map);
                                break;
                            }
                        }
                        //add to end
                        if (position == rootNodesCollection.Count)
                        {
                            rootNodesCollection.Add(map);
                        }

                        modelData.Add(map, new ObservableCollection<INodeSelected>());
                    }
                    else
                    {
                        //insert in same position as defined in layer data
                        //maps can be with layers after layer action remove, reload, layers of current map were deleted
                        if (e.NewItems[0] is LayerNodeData)
                        {
                            LayerNodeData layerToInsert = (LayerNodeData)e.NewItems[0];
                            // Converts the global index in Layers into an index inside the map's
                            // child list. Example: the map's first layer is at 4 and the new layer
                            // arrived at 7, so it is inserted at child position 3. The event is
                            // raised after the insert, so if the new layer is the map's first,
                            // FirstOrDefault finds the layer itself and the result is 0.
                            int drawOrderIndex = 0;
                            LayerNodeData correspondingMapLayer = sourceData.Layers.FirstOrDefault(layer => object.ReferenceEquals(layer.MapNode, layerToInsert.MapNode));
                            if (correspondingMapLayer != null)
                            {
                                //make index relative to the first layer of the map
                                drawOrderIndex = sourceData.Layers.IndexOf(correspondingMapLayer);
                                drawOrderIndex = e.NewStartingIndex -  drawOrderIndex;
                            }
                            ObservableCollection<INodeSelected> map = modelData[layerToInsert.MapNode];
                            map.Insert(drawOrderIndex, layerToInsert);
                        }
                    }
                    break;
                    #endregion

                //source layer remove indicates that map having no child layers are removed in current view (draw order)
                case NotifyCollectionChangedAction.Remove:
                    {
                        INodeSelected deletedItem = e.OldItems[0] as INodeSelected;
                        if (deletedItem is MapNodeData)
                        {
                            var map = deletedItem as MapNodeData;
                            rootNodesCollection.Remove(map);   
                            modelData.Remove(map);
                        }
                        else if (deletedItem is LayerNodeData)
                        {
                            //list of children can be in undefined state that's why we can't be sure it's contains an item
                            var layer = (LayerNodeData)deletedItem;
                            var map = modelData[layer.MapNode];
                            map.Remove(layer);
                        }

                    }
                    break;

                    #region Sort Map after name replacement
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems[0] is MapNodeData)
                    {
                        MapNodeData oldMap = (MapNodeData)e.OldItems[0];
                        MapNodeData newMap = (MapNodeData)e.NewItems[0];

                        //some child nodes would be lost if two fast renames was applied one by one
                        rootNodesCollection.Remove(oldMap);
                        int position = FindIndexToInsert(newMap);
                        rootNodesCollection.Insert(position, newMap);

                        //does not change any type of data, only display
                        if (!ReferenceEquals(oldMap, newMap))
                        {
                            modelData.Remove(oldMap);
                            modelData.Add(newMap, new ObservableCollection<INodeSelected>());
                        }
                    }
                    else if(e.OldItems[0] is LayerNodeData)
                    {
                        LayerNodeData oldLayer = (LayerNodeData)e.OldItems[0];
                        LayerNodeData newLayer = (LayerNodeData)e.NewItems[0];

                        //no sort required
                        ObservableCollection<INodeSelected> childrenCollection = modelData[oldLayer.MapNode];
                        int position = childrenCollection.IndexOf(oldLayer);
                        childrenCollection.Remove(oldLayer);
                        childrenCollection.Insert(position, newLayer);
                    }
                    break;
                #endregion

                default:
                    // Move is not handled here. The reorder methods in DisplayModelTreeViewData
                    // use Remove and Insert instead.
                    throw new NotSupportedException("Collection changed action type not supported");

            }

            // With no selection, every layer's properties are shown. Otherwise only the selected
            // layers' properties are shown.
            if (sourceData.SelectedNodes.Count == 0)
            {
                ShowAllLayerProperties();
            }
            else
            {
                UpdateSelectedLayerPropertyItems();
            }
        }
		
		// At the time this method is called, SourceData.SelectedNodes contains items in the order they were selected, but we 
		// need the order they appear in SourceData.Layers.  This is handled in UpdateSelectedLayerPropertyItems by calling 
		// GetOrderedSelectedNodes, so we should avoid calling UpdateSelectedLayerPropertyItems 2x.
        protected override void UpdateSelectedLayers(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset comes from ClearSelection or a reload and is skipped here so the property
            // list is not rebuilt twice.
            if (e.Action != NotifyCollectionChangedAction.Reset)
            {
                UpdateSelectedLayerPropertyItems();
            }
        }
    }
    /// <summary>
    /// Wrapping the layer data for visualize as node (item) in tree view
    /// </summary>
    public class InsertableLayerNode
    {
        public InsertableLayerNode([NotNull]IDisplayModelMapLayer layer)
        {
            if(ReferenceEquals(null, layer))
            {
                // The single string argument is used as the parameter name of the exception, not
                // as its message.
                throw new ArgumentNullException("Argument 'layer' of constructor cannot be of null reference");
            }
            Layer = layer;
        }

        public IDisplayModelMapLayer Layer 
        { 
            get; 
            private set; 
        }

        public string LayerName
        {
            get 
            { 
                // This cast assumes the layer's MapLayer is a MapLayerCommonType. Any other type
                // throws InvalidCastException.
                return ((DisplayModelManagement.Schema.MapLayerCommonType)Layer.DisplayModelMapLayerType.MapLayer).Name;
            }
        }

        public System.Windows.Media.ImageSource LayerIcon
        {
            get
            {
                return Layer.IsReferencedLayer ? 
                    DisplayModelImageResources.ReferencedLayerIcon : 
                    DisplayModelImageResources.LayerIcon;
            }
        }
    }
}
