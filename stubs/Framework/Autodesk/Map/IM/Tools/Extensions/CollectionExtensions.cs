// Stand-in for the framework's collection extensions: Put adds an item that the collection does not hold yet; IsNullOrEmpty tells a collection without items.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class CollectionExtensions
    {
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
