// Stand-in for the framework's collection extensions: Put adds an item that the collection does not hold yet, or sets a dictionary's value of a key.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class CollectionExtensions
    {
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

        /// <summary>Sets the key's value, adding the key when it is not there yet.</summary>
        public static void Put<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
