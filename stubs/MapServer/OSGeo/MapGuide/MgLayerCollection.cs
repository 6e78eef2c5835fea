// Stand-in for the map server's layer collection of a map, in draw order; layers are found by name without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgLayerCollection : IEnumerable<MgLayerBase>
    {
        private readonly List<MgLayerBase> layers = new List<MgLayerBase>();
        private readonly Action<MgLayerBase> removed;
        private readonly Action<MgLayerBase> added;

        /// <summary>A collection that calls <paramref name="added"/> for each layer put in and <paramref name="removed"/> for each taken out.</summary>
        public MgLayerCollection(Action<MgLayerBase> added, Action<MgLayerBase> removed)
        {
            this.added = added;
            this.removed = removed;
        }

        public int Count => layers.Count;

        public MgLayerBase this[int index] => layers[index];

        public void Add(MgLayerBase layer)
        {
            layers.Add(layer);
            added?.Invoke(layer);
        }

        public void Insert(int index, MgLayerBase layer)
        {
            layers.Insert(index, layer);
            added?.Invoke(layer);
        }

        public bool Remove(MgLayerBase layer)
        {
            if (!layers.Remove(layer))
                return false;
            removed?.Invoke(layer);
            return true;
        }

        public void Clear()
        {
            foreach (MgLayerBase layer in layers.ToArray())
                Remove(layer);
        }

        public bool Contains(string name) => layers.Exists(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));

        public MgLayerBase GetItem(string name)
        {
            MgLayerBase layer = layers.Find(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
            if (layer == null)
                throw new MgException("No layer " + name);
            return layer;
        }

        public IEnumerator<MgLayerBase> GetEnumerator() => ((IEnumerable<MgLayerBase>)layers.ToArray()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
