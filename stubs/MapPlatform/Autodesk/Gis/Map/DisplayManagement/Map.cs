// Stand-in for a display manager map: the drawing object behind a map, holding its display elements in order.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;

namespace Autodesk.Gis.Map.DisplayManagement
{
    public class Map : DBObject
    {
        private readonly List<DBObject> items = new List<DBObject>();

        internal Map(AcMapMap map)
        {
            AcMapMap = map;
        }

        internal AcMapMap AcMapMap { get; }

        /// <summary>The display elements, first drawn first.</summary>
        public IList<DBObject> Items => items.AsReadOnly();

        public void SuspendFixingDrawOrder()
        {
        }

        public void ResumeFixingDrawOrder(bool fix)
        {
        }

        /// <summary>A position among the elements: at the top (after the last) or at the bottom (before the first).</summary>
        public IEnumerator NewIterator(bool atTop, bool forward)
        {
            return new Position(atTop ? items.Count : 0);
        }

        /// <summary>Adds the element at the iterator's position, or at the top without one.</summary>
        public void AddItem(DBObject element, IEnumerator iterator)
        {
            var position = iterator as Position;
            int index = position == null ? items.Count : System.Math.Min(position.Index, items.Count);
            items.Insert(index, element);
        }

        private sealed class Position : IEnumerator
        {
            public Position(int index)
            {
                Index = index;
            }

            public int Index { get; private set; }

            public object Current => Index;

            public bool MoveNext() => false;

            public void Reset()
            {
            }
        }
    }
}
