/*
 * Keeps a two-level tree of maps and their layers in case-insensitive alphabetical order, using
 * the shared collections of DataView. PopulateNodesData rebuilds the whole tree from the source
 * maps and layers. SourceDataChanged then patches the tree in place for added, removed or replaced
 * nodes, with FindIndexToInsert supplying the sorted slot. After each change the layer property
 * list is refilled, either with every layer or only with the selected ones.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    public class AlphabeticView : DataView
    {
        /// <summary>
        /// The base constructor calls PopulateNodesData, so the tree is already filled when
        /// construction ends.
        /// </summary>
        public AlphabeticView(DisplayModelTreeViewData data)
            : base(data)
        {

        }

        /// <summary>
        /// Returns the slot just before the first sibling whose name compares greater than or equal
        /// to the node's name, ignoring case in the current culture, or Count when there is none.
        /// The node therefore goes after all smaller names and before any equal one. Example: roots
        /// Alpha and Delta with new map charlie give index 1.
        /// </summary>
        private int FindIndexToInsert(INodeSelected node)
        {
            if (node is MapNodeData)
            {
                int index = 0;
                for (; index < this.rootNodesCollection.Count; ++index)
                {
                    MapNodeData compare = node as MapNodeData, map = this.rootNodesCollection[index];
                    if (string.Compare(map.MapName, compare.MapName, true, CultureInfo.CurrentCulture) >= 0)
                    {
                        return index;
                    }
                }

                return index;
            }

            // Non-map nodes take the layer path, whose sibling list is looked up by the layer's
            // MapNode, so that map must already be a key in modelData.
            LayerNodeData layer = node as LayerNodeData;
            ObservableCollection<INodeSelected> collection = this.modelData[layer.MapNode];
            int fIndex = 0;
            for (; fIndex < collection.Count; ++fIndex)
            {
                LayerNodeData compareLayer = collection[fIndex] as LayerNodeData;
                if (string.Compare(compareLayer.LayerName, layer.LayerName, true, CultureInfo.CurrentCulture) >= 0)
                {
                   return fIndex;
                }
            }

            return fIndex;
        }

        protected override void PopulateNodesData()
        {
            // Both structures are emptied first, so that repeated calls, as on Reset, rebuild
            // rather than append.
            this.modelData.Clear();
            this.rootNodesCollection.Clear();
            var mapsCollection = new ObservableCollection<MapNodeData>(this.sourceData.Maps);
            // Maps are ordered by MapName with the default string ordering. Each map's layers are
            // those whose MapNode is that exact map instance, ordered by LayerName.
            var sortedData = from map in mapsCollection
                orderby map.MapName
                select map;
            foreach (var mapNode in sortedData)
            {
                this.rootNodesCollection.Add(mapNode);
                var layers = from layer in this.sourceData.Layers
                             where object.ReferenceEquals(layer.MapNode, mapNode)
                             orderby layer.LayerName
                             select layer;
                var layerCollection = new ObservableCollection<INodeSelected>();
                foreach (var layer in layers)
                {
                    layerCollection.Add(layer);
                }

                // Every map gets an entry, even with no layers, because later code indexes
                // modelData by map directly.
                this.modelData.Add(mapNode, layerCollection);
            }
        }

        protected override void SourceDataChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For each change, only the first element of NewItems or OldItems is read.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    this.PopulateNodesData();
                    break;

                case NotifyCollectionChangedAction.Add:
                    // The sorted slot is computed before the insert; for a layer, it is computed
                    // within its own map's list.
                    int index = this.FindIndexToInsert(e.NewItems[0] as INodeSelected);
                    if (e.NewItems[0] is MapNodeData)
                    {
                        var mapNode = (MapNodeData)e.NewItems[0];
                        this.rootNodesCollection.Insert(index, mapNode);
                        // A new map starts with an empty layer list, and its layers arrive through
                        // their own Add events.
                        this.modelData.Add(mapNode, new ObservableCollection<INodeSelected>());
                    }
                    else if (e.NewItems[0] is LayerNodeData)
                    {
                        var layerNode = (LayerNodeData)e.NewItems[0];
                        var collection = this.modelData[layerNode.MapNode];
                        collection.Insert(index, layerNode);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems[0] is MapNodeData)
                    {
                        var mapNode = (MapNodeData)e.OldItems[0];
                        this.rootNodesCollection.Remove(mapNode);
                        // Removing a map also drops its layer list from modelData.
                        this.modelData.Remove(mapNode);
                    }
                    else if (e.OldItems[0] is LayerNodeData)
                    {
                        var layerNode = (LayerNodeData)e.OldItems[0];
                        var collection = this.modelData[layerNode.MapNode];
                        collection.Remove(layerNode);
                    }

                    break;

                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems[0] is MapNodeData)
                    {
                        var oldMap = (MapNodeData)e.OldItems[0];
                        var newMap = (MapNodeData)e.NewItems[0];
                        // The old map is removed before the search, so the new slot is computed
                        // without it; this also re-sorts a renamed map.
                        this.rootNodesCollection.Remove(oldMap);
                        index = this.FindIndexToInsert(newMap);
                        this.rootNodesCollection.Insert(index, newMap);

                        // When the same instance is replaced, its existing layer list is kept; a
                        // different instance gets an empty list and the old layers are dropped.
                        if (!object.ReferenceEquals(oldMap, newMap))
                        {
                            this.modelData.Remove(oldMap);
                            this.modelData.Add(newMap, new ObservableCollection<INodeSelected>());
                        }
                    }
                    else if (e.OldItems[0] is LayerNodeData)
                    {
                        var oldLayer = (LayerNodeData)e.OldItems[0];
                        var newLayer = (LayerNodeData)e.NewItems[0];
                        // The layer leaves its old map's list and is inserted sorted into its new
                        // map's list, so a layer can move between maps.
                        this.modelData[oldLayer.MapNode].Remove(oldLayer);
                        var collection = this.modelData[newLayer.MapNode];
                        index = this.FindIndexToInsert(newLayer);
                        collection.Insert(index, newLayer);
                    }

                    break;
                default:
                    // Move is the only remaining action, and it ends here with an exception.
                    throw new NotSupportedException("Collection changed action type not supported");
            }

            // With nothing selected the property list shows every layer; otherwise it shows only
            // the selected ones.
            if (this.sourceData.SelectedNodes.Count == 0)
            {
                this.ShowAllLayerProperties();
                return;
            }

            this.UpdateSelectedLayerPropertyItems();
        }

        protected override void UpdateSelectedLayers(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset of the selection is ignored and leaves the property list as it was.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            this.UpdateSelectedLayerPropertyItems();
        }
    }
}
