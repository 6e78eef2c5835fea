// Stand-in for the framework's collection of polygons: an in-memory list.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Graphic
{
    public class MultiPolygon : Geometry, IEnumerable<Polygon>
    {
        private readonly List<Polygon> items = new List<Polygon>();

        public int Count => items.Count;

        public Polygon this[int index] => items[index];

        public void Add(Polygon item)
        {
            items.Add(item);
        }

        public IEnumerator<Polygon> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
