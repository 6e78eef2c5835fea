// Stand-in for the framework's hash map: a dictionary in which a null key is found nowhere.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public class HashMap<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public HashMap()
        {
        }

        public HashMap(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        /// <summary>Adds the key with the value when the map lacks it; false (and the old value kept) when it has it.</summary>
        public bool Put(TKey key, TValue value)
        {
            if (ContainsKey(key))
                return false;
            Add(key, value);
            return true;
        }

        /// <summary>The value of the key; false (and no value) for a key it lacks, null among them.</summary>
        public new bool TryGetValue(TKey key, out TValue value)
        {
            if (key == null)
            {
                value = default(TValue);
                return false;
            }
            return base.TryGetValue(key, out value);
        }

        /// <summary>The dictionary grows as entries are added, so it holds at least the capacity asked; returns it.</summary>
        public int EnsureCapacity(int capacity)
        {
            return System.Math.Max(Count, capacity);
        }
    }
}
