// Stand-in for the framework's list of meta data objects of a document: held in memory, telling its listeners of each object added or removed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.MetaData
{
    public class MetaDataList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public event EventHandler<MetaTableEventArgs> AfterAdd;

        public event EventHandler<MetaTableEventArgs> AfterRemove;

        public int Count => items.Count;

        public void Add(T item)
        {
            items.Add(item);
            AfterAdd?.Invoke(this, new MetaTableEventArgs(item));
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            AfterRemove?.Invoke(this, new MetaTableEventArgs(item));
            return true;
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The event data of an object added or removed: the object.</summary>
        public class MetaTableEventArgs : EventArgs
        {
            public MetaTableEventArgs(T item)
            {
                Item = item;
            }

            public T Item { get; }
        }
    }
}
