/*
 * A row of the layer list for one display model layer. The map and layer names are copied from the
 * layer at construction and kept in the row, so editing them changes only the row. All other
 * columns read the layer each time they are asked. Changing a name through SetText marks the
 * owning list modified, if there is one, and raises PropertyChanged; setting the same value does
 * nothing. Refresh raises a change with an empty property name, so bindings read every column
 * again and show later changes to the layer.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using Autodesk.Map.IM.Display.DisplayModelManagement;

    /// <summary>
    /// A row of the dialog's layer list: the layer's map and name, which can be edited, and its
    /// settings read from the layer. An edit of the name marks the list modified.
    /// </summary>
    public class LayerPropertyItem : NotifyChangeData
    {
        /// <summary>
        /// May be null; name edits then still raise PropertyChanged but mark no list as modified.
        /// </summary>
        private readonly LayerPropertyList propertyList;
        private string mapName;
        private string layerName;

        public LayerPropertyItem(IDisplayModelMapLayer layer, LayerPropertyList propertyList)
        {
            this.Layer = layer;
            this.propertyList = propertyList;
            this.layerName = layer.NodeName;
            // A layer that has no map starts with a null map name until MapName is set.
            this.mapName = layer.DisplayModelMap == null ? null : layer.DisplayModelMap.NodeName;
        }

        public IDisplayModelMapLayer Layer { get; private set; }

        public string MapName
        {
            get
            {
                return this.mapName;
            }

            set
            {
                this.SetText(ref this.mapName, value, "MapName");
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
                this.SetText(ref this.layerName, value, "LayerName");
            }
        }

        public string FeatureClass
        {
            get { return this.Layer.FeatureClassName; }
        }

        public string Group
        {
            // These columns are read from the layer's type and its map layer on every call, so
            // they always show the layer's current values.
            get { return this.Layer.DisplayModelMapLayerType.MapLayer.Group; }
        }

        public bool Autoload
        {
            get { return this.Layer.DisplayModelMapLayerType.LoadOnOpenWorkspace; }
        }

        public string Filter
        {
            get { return this.Layer.Filter; }
        }

        public bool ConfineToViewport
        {
            get { return this.Layer.DisplayModelMapLayerType.ConfineToViewport; }
        }

        public bool Visible
        {
            get { return this.Layer.DisplayModelMapLayerType.MapLayer.Visible; }
        }

        public bool Selectable
        {
            get { return this.Layer.DisplayModelMapLayerType.MapLayer.Selectable; }
        }

        public string Source
        {
            // Null when the layer has no feature source; otherwise the source's provider.
            get { return this.Layer.FeatureSource == null ? null : this.Layer.FeatureSource.Provider; }
        }

        public bool IsReferenced
        {
            get { return this.Layer.IsReferencedLayer; }
        }

        /// <summary>
        /// The layer's resource id, read live, so it follows any change made to the layer.
        /// </summary>
        public string Path
        {
            get { return this.Layer.ResourceId; }
        }

        /// <summary>Has the list read every value of the row again.</summary>
        public void Refresh()
        {
            // An empty property name is taken by WPF bindings to mean that every property may have
            // changed.
            this.OnPropertyChanged(string.Empty);
        }

        private void SetText(ref string field, string value, string propertyName)
        {
            // Equal values, including two nulls, return early, so they neither mark the list nor
            // raise a change.
            if (field == value)
            {
                return;
            }

            field = value;
            if (this.propertyList != null)
            {
                // The flag is only ever set to true here. Renaming "A" to "B" and back to "A"
                // still leaves the list marked modified.
                this.propertyList.LayerPropertyModified = true;
            }

            this.OnPropertyChanged(propertyName);
        }
    }
}
