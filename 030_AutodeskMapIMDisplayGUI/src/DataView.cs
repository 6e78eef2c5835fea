/*
 * Base for tree views over a DisplayModelTreeViewData source. It holds the root map list, a
 * dictionary from each map to its layer list, and the layer property items for the current
 * selection. The constructor builds the tree through the derived PopulateNodesData, then
 * subscribes the derived handlers to the source's map, layer and selection events; Dispose removes
 * the same three handlers. The shift and control selection methods set selection flags on nodes
 * and keep the source's SelectedNodes in step with them.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    public abstract class DataView : IDisposable
    {
        protected DisplayModelTreeViewData sourceData;
        protected ObservableCollection<MapNodeData> rootNodesCollection;
        /// <summary>
        /// Keyed by map instance; each root map needs an entry, since lookups index the dictionary
        /// directly.
        /// </summary>
        protected Dictionary<MapNodeData, ObservableCollection<INodeSelected>> modelData;
        /// <summary>
        /// Only cleared and refilled as a whole, by ShowAllLayerProperties or
        /// UpdateSelectedLayerPropertyItems.
        /// </summary>
        protected ObservableCollection<LayerPropertyItem> layerItems;

        public DataView(DisplayModelTreeViewData source)
        {
            this.sourceData = source;
            // The collections are created before PopulateNodesData runs, because the derived
            // override fills them before the derived constructor body has run.
            this.rootNodesCollection = new ObservableCollection<MapNodeData>();
            this.modelData = new Dictionary<MapNodeData, ObservableCollection<INodeSelected>>();
            this.layerItems = new ObservableCollection<LayerPropertyItem>();
            this.PopulateNodesData();
            // Handlers are attached after the initial build, so later changes are applied to an
            // already populated tree.
            this.sourceData.MapsChanged += this.SourceDataChanged;
            this.sourceData.LayersChanged += this.SourceDataChanged;
            this.sourceData.SelectedNodesChanged += this.UpdateSelectedLayers;
        }
        public ObservableCollection<MapNodeData> RootNodesData
        {
            get
            {
                return this.rootNodesCollection;
            }
        }

        public ObservableCollection<LayerPropertyItem> LayerPropertyItems
        {
            get
            {
                return this.layerItems;
            }
        }

        /// <summary>
        /// Illustrates how the tree is structured. For example. Sorted by alphabetic
        /// it will have one root node for each map and one child node for each layer in the map
        /// </summary>
        protected abstract void PopulateNodesData();

        protected abstract void SourceDataChanged(object sender, NotifyCollectionChangedEventArgs e);

        protected abstract void UpdateSelectedLayers(object sender, NotifyCollectionChangedEventArgs e);

        /// <summary>
        /// Updates the child node data structure. The reason for updating is because that the child node
        /// data collections can change after the inital load of a Display Model, start a new session or open another Map session.
        /// </summary>
        public virtual void UpdateChildNodes()
        {
            // Gives each map in modelData this view's layer list as its ChildNodes, which
            // ShiftKeyDownSelect then walks.
            foreach (var kvp in this.modelData)
            {
                kvp.Key.ChildNodes = kvp.Value;
            }
        }
        /// <summary>
        /// Dispose implementation to detach from event handling.
        /// </summary>
        public void Dispose()
        {
            // Does nothing without a source; the handlers removed match the three added in the
            // constructor.
            if (this.sourceData != null)
            {
                this.sourceData.MapsChanged -= this.SourceDataChanged;
                this.sourceData.LayersChanged -= this.SourceDataChanged;
                this.sourceData.SelectedNodesChanged -= this.UpdateSelectedLayers;
            }
        }

        /// <summary>
        /// Clears the previous selection, then selects the contiguous range between the last and
        /// the current node in tree order.
        /// </summary>
        public virtual void ShiftKeyDownSelect(INodeSelected lastSelect, INodeSelected currentSelect)
        {
            this.sourceData.ClearSelection();
            // Each end is resolved to its map, so the range can be bounded by root indexes.
            MapNodeData fromMap = lastSelect is MapNodeData ? lastSelect as MapNodeData : (lastSelect as LayerNodeData).MapNode;
            MapNodeData toMap = currentSelect is MapNodeData ? currentSelect as MapNodeData : (currentSelect as LayerNodeData).MapNode;
            INodeSelected fromNode = lastSelect, toNode = currentSelect;
            // The ends are swapped so that fromNode lies in the earlier map.
            if (this.RootNodesData.IndexOf(toMap) < this.RootNodesData.IndexOf(fromMap))
            {
                fromNode = currentSelect;
                toNode = lastSelect;
            }
            int start = Math.Min(this.RootNodesData.IndexOf(fromMap), this.RootNodesData.IndexOf(toMap));
            int end = Math.Max(this.RootNodesData.IndexOf(fromMap), this.RootNodesData.IndexOf(toMap));
            // When both ends are maps, only the maps in the range are selected, not their layers.
            if ((fromNode is MapNodeData) && (toNode is MapNodeData))
            {
                for (int iNode = start; iNode <= end; ++iNode)
                {
                    var toSelect = this.rootNodesCollection[iNode];
                    toSelect.IsSelectedState = true;
                    this.sourceData.SelectedNodes.Add(toSelect);
                }

                return;
            }
            // Inside a single map, the ends are ordered by their position in its ChildNodes
            // instead.
            if (start == end)
            {
                var fromIndex = toMap.ChildNodes.IndexOf(fromNode);
                var toIndex = toMap.ChildNodes.IndexOf(toNode);
                if (fromIndex > toIndex)
                {
                    fromNode = currentSelect;
                    toNode = lastSelect;
                }
            }
            // Every layer of every map in the range is selected first, then the ends are trimmed.
            // Example: maps A (a1, a2, a3) and B (b1, b2), last a2, current b1: all five are
            // selected, a1 is cleared as it lies before a2 and b2 as it lies after b1, leaving a2,
            // a3 and b1.
            for (int iNode = start; iNode <= end; ++iNode)
            {
                var toSelect = this.rootNodesCollection[iNode];
                foreach (INodeSelected subNode in toSelect.ChildNodes)
                {
                    subNode.IsSelectedState = true;
                    this.sourceData.SelectedNodes.Add(subNode);
                }
            }

            // A map end is not trimmed, so all layers of that map stay selected.
            if (fromNode is LayerNodeData)
            {
                MapNodeData mapNode = this.rootNodesCollection[start];
                int index = mapNode.ChildNodes.IndexOf(fromNode);
                for (int i = 0; i < index; ++i)
                {
                    mapNode.ChildNodes[i].IsSelectedState = false;
                    this.sourceData.SelectedNodes.Remove(mapNode.ChildNodes[i]);
                }
            }
            if (toNode is LayerNodeData)
            {
                MapNodeData mapNode = this.rootNodesCollection[end];
                int index = mapNode.ChildNodes.IndexOf(toNode);
                for (int i = index + 1; i < mapNode.ChildNodes.Count; ++i)
                {
                    mapNode.ChildNodes[i].IsSelectedState = false;
                    this.sourceData.SelectedNodes.Remove(mapNode.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// Toggle the selection state of the node when control key is pressed.
        /// </summary>
        public virtual void CtrlKeyDownSelect(INodeSelected current)
        {
            // Toggles the node, then clears the other level: toggling a map clears its selected
            // layers, and toggling a layer clears its map, so a map and its layers are not left
            // selected together.
            current.IsSelectedState = !current.IsSelectedState;
            if (current.IsSelectedState)
            {
                this.sourceData.SelectedNodes.Add(current);
            }
            else
            {
                this.sourceData.SelectedNodes.Remove(current);
            }

            if (current is MapNodeData)
            {
                var mapNode = current as MapNodeData;
                var collection = this.modelData[mapNode];
                foreach (INodeSelected child in collection)
                {
                    if (child.IsSelectedState)
                    {
                        child.IsSelectedState = false;
                        this.sourceData.SelectedNodes.Remove(child);
                    }
                }
            }
            else if (current is LayerNodeData)
            {
                INodeSelected mapNode = (current as LayerNodeData).MapNode;
                if (mapNode.IsSelectedState)
                {
                    mapNode.IsSelectedState = false;
                    sourceData.SelectedNodes.Remove(mapNode);
                }
            }
        }

        /// <summary>
        /// Lists the property item of every layer, in root order and then layer order; each child
        /// is cast to LayerNodeData.
        /// </summary>
        protected virtual void ShowAllLayerProperties()
        {
            this.layerItems.Clear();
            foreach (INodeSelected mapNodeBase in this.rootNodesCollection)
            {
                var mapNode = mapNodeBase as MapNodeData;
                foreach (INodeSelected node in this.modelData[mapNode])
                {
                    this.layerItems.Add((node as LayerNodeData).PropertyItem);
                }
            }
        }

        /// <summary>
        /// This method adds selected layers root and children and only the selected layers children
        /// to the LayerPropertyItems
        /// </summary>
        protected void UpdateSelectedLayerPropertyItems()
        {
            // Order follows the root list and each map's layer list; a selected map contributes
            // all of its layers regardless of their own flags.
            this.layerItems.Clear();
            foreach (INodeSelected node in this.rootNodesCollection)
            {
                var root = node as MapNodeData;
                if (node.IsSelectedState)// if map is selected
                {
                    foreach (INodeSelected child in this.modelData[root])//add all children
                    {
                        this.layerItems.Add((child as LayerNodeData).PropertyItem);
                    }
                }
                else
                {
                    foreach (INodeSelected child in this.modelData[root])
                    {
                        if (child.IsSelectedState)//add only selected children
                        {
                            this.layerItems.Add((child as LayerNodeData).PropertyItem);
                        }
                    }
                }
            }
        }
    }
}
