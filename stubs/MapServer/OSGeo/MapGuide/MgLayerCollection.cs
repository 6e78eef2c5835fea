// Stand-in for the map server's layer collection of a map.
using System.Collections;
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgLayerCollection : IEnumerable<MgLayerBase>
    {
        private readonly List<MgLayerBase> layers = new List<MgLayerBase>();

        public int Count => layers.Count;

        public MgLayerBase this[int index] => layers[index];

        public void Add(MgLayerBase layer)
        {
            layers.Add(layer);
        }

        public bool Remove(MgLayerBase layer) => layers.Remove(layer);

        public IEnumerator<MgLayerBase> GetEnumerator() => layers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => layers.GetEnumerator();
    }
}
