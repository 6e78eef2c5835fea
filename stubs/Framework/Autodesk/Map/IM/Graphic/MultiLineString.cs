// Stand-in for the framework's collection of lines: an in-memory list.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Graphic
{
    public class MultiLineString : Geometry, IEnumerable<LineString>
    {
        private readonly List<LineString> items = new List<LineString>();

        public int Count => items.Count;

        public LineString this[int index] => items[index];

        public void Add(LineString item)
        {
            items.Add(item);
        }

        public IEnumerator<LineString> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
