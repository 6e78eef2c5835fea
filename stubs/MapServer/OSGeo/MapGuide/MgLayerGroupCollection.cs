// Stand-in for the map server's layer group collection of a map, found by name without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgLayerGroupCollection : IEnumerable<MgLayerGroup>
    {
        private readonly List<MgLayerGroup> groups = new List<MgLayerGroup>();

        public int Count => groups.Count;

        public void Add(MgLayerGroup group) => groups.Add(group);

        public void Clear() => groups.Clear();

        public bool Contains(string name) => groups.Exists(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));

        public MgLayerGroup GetItem(string name)
        {
            MgLayerGroup group = groups.Find(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
            if (group == null)
                throw new MgException("No layer group " + name);
            return group;
        }

        public IEnumerator<MgLayerGroup> GetEnumerator() => groups.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => groups.GetEnumerator();
    }
}
