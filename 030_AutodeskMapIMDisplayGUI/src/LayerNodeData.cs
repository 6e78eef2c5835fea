namespace Autodesk.Map.IM.Display.GUI
{
    using System;

    using Autodesk.Map.IM.Display.DisplayModelManagement;

    /// <summary>
    /// A layer of the edited display model as a tree node, with its row of the layer list. The name
    /// is edited on the node and written into the layer when the model is saved.
    /// </summary>
    public class LayerNodeData : NotifyChangeData, INodeSelected
    {
        private string layerName;
        private bool isSelectedState;
        private MapNodeData mapNode;

        public LayerNodeData(IDisplayModelMapLayer layer, LayerPropertyList propertyList)
        {
            if (layer == null)
            {
                throw new ArgumentNullException("layer");
            }

            this.Layer = layer;
            this.layerName = layer.NodeName;
            this.PropertyItem = new LayerPropertyItem(layer, propertyList);
        }

        public IDisplayModelMapLayer Layer { get; private set; }

        /// <summary>The layer's row in the layer list.</summary>
        public LayerPropertyItem PropertyItem { get; private set; }

        /// <summary>The map node the layer belongs to; the layer's row shows that map's name.</summary>
        public MapNodeData MapNode
        {
            get
            {
                return this.mapNode;
            }

            set
            {
                this.mapNode = value;
                if (value != null)
                {
                    this.PropertyItem.MapName = value.MapName;
                }
            }
        }

        public string LayerName
        {
            get
            {
                return this.layerName;
            }

            set
            {
                this.layerName = value;
                this.PropertyItem.LayerName = value;
                this.OnPropertyChanged("LayerName");
            }
        }

        public bool IsSelectedState
        {
            get
            {
                return this.isSelectedState;
            }

            set
            {
                this.isSelectedState = value;
                this.OnPropertyChanged("IsSelectedState");
            }
        }

        /// <summary>Shows the layer's current settings (reference, resource id) in its row.</summary>
        public void UpdateLayerPropertyItem()
        {
            this.PropertyItem.Refresh();
        }

        /// <summary>The node's own layer, carrying the edited name.</summary>
        public IDisplayModelMapLayer SaveToDisplayModelMapLayer()
        {
            this.Layer.NodeName = this.layerName;
            return this.Layer;
        }

        /// <summary>A copy of the layer carrying the edited name; without keepResourceId the copy is tied to no file.</summary>
        public IDisplayModelMapLayer SaveToNewDisplayModelMapLayer(bool keepResourceId)
        {
            var copy = (IDisplayModelMapLayer)((ICloneable)this.Layer).Clone();
            copy.NodeName = this.layerName;
            if (!keepResourceId)
            {
                copy.SetResourceIdToNull();
            }

            return copy;
        }
    }
}
