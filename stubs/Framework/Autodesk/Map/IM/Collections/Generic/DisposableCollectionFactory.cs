// Stand-in for the framework's factory of disposing collections: the items are kept in the given container and disposed with the collection (those still in it).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public static class DisposableCollectionFactory<T>
    {
        /// <summary>A collection holding the items in the container; unless told to keep them, the items still in it are disposed with it.</summary>
        public static IDisposableCollection<T> Create(IEnumerable items, ICollection<T> container, bool keepItemsOnDispose)
        {
            foreach (T item in items)
                container.Add(item);
            return new DisposableCollection(container, keepItemsOnDispose);
        }

        private sealed class DisposableCollection : IDisposableCollection<T>
        {
            private readonly ICollection<T> items;
            private readonly bool keepItems;

            public DisposableCollection(ICollection<T> items, bool keepItems)
            {
                this.items = items;
                this.keepItems = keepItems;
            }

            public int Count => items.Count;

            public bool IsReadOnly => items.IsReadOnly;

            public void Add(T item) => items.Add(item);

            public void Clear() => items.Clear();

            public bool Contains(T item) => items.Contains(item);

            public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

            public bool Remove(T item) => items.Remove(item);

            public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public void Dispose()
            {
                if (!keepItems)
                    foreach (T item in items)
                        (item as IDisposable)?.Dispose();
                items.Clear();
            }
        }
    }
}
