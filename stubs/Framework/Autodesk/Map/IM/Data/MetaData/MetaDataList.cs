// Stand-in for the framework's list of meta data objects of a document: held in memory, telling its listeners of each object added.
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

        public void Add(T item)
        {
            items.Add(item);
            AfterAdd?.Invoke(this, new MetaTableEventArgs(item));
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
