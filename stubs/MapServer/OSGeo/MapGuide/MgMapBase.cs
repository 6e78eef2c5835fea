// Stand-in for the map server's map: its name, layers and layer groups.
namespace OSGeo.MapGuide
{
    public class MgMapBase : MgDisposable
    {
        private readonly MgLayerCollection layers;
        private readonly MgLayerGroupCollection layerGroups = new MgLayerGroupCollection();

        protected MgMapBase()
        {
            layers = new MgLayerCollection(OnLayerAdded, OnLayerRemoved);
        }

        public string Name { get; set; } = string.Empty;

        public MgLayerCollection GetLayers() => layers;

        public MgLayerGroupCollection GetLayerGroups() => layerGroups;

        /// <summary>Called after a layer has been put in the map.</summary>
        protected virtual void OnLayerAdded(MgLayerBase layer)
        {
        }

        /// <summary>Called after a layer has been taken out of the map.</summary>
        protected virtual void OnLayerRemoved(MgLayerBase layer)
        {
        }
    }
}
