// Stand-in for the framework's collection of points: an in-memory list.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Graphic
{
    public class MultiPoint : Geometry, IEnumerable<Point>
    {
        private readonly List<Point> items = new List<Point>();

        public int Count => items.Count;

        public Point this[int index] => items[index];

        public void Add(Point item)
        {
            items.Add(item);
        }

        public IEnumerator<Point> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
