// Stand-in for the framework's collection extensions: Put adds an item (or key) that the collection does not hold yet; IsNullOrEmpty tells a collection without items; ForEach runs an action on each item.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>Adds the key with the value unless the key is already there; true when it was added.</summary>
        public static bool Put<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                return false;
            }
            dictionary.Add(key, value);
            return true;
        }

        /// <summary>Runs the action on each item in turn.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, System.Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>True for no collection or one without items.</summary>
        public static bool IsNullOrEmpty(this IEnumerable collection)
        {
            return collection == null || !collection.GetEnumerator().MoveNext();
        }

        /// <summary>Adds the item unless it is already there; true when it was added.</summary>
        public static bool Put<T>(this ICollection<T> collection, T item)
        {
            if (collection.Contains(item))
            {
                return false;
            }

            collection.Add(item);
            return true;
        }
    }
}
