namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.ObjectModel;

    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using JetBrains.Annotations;

    /// <summary>
    /// A map of a repository display model as a tree node that can be added to the edited model,
    /// with its layers as child nodes.
    /// </summary>
    public class InsertableMapNode
    {
        public InsertableMapNode([NotNull] IDisplayModelMap map)
        {
            if (ReferenceEquals(null, map))
            {
                throw new ArgumentNullException("map");
            }

            this.Map = map;
            this.Layers = new ObservableCollection<InsertableLayerNode>();
            foreach (IDisplayModelMapLayer layer in map.Layers)
            {
                this.Layers.Add(new InsertableLayerNode(layer));
            }
        }

        public IDisplayModelMap Map { get; private set; }

        public string MapName
        {
            get { return this.Map.NodeName; }
        }

        public ObservableCollection<InsertableLayerNode> Layers { get; private set; }
    }
}
