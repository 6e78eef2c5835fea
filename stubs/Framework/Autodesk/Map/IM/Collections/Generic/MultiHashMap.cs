// Stand-in for the framework's multi-map: each key holds a collection of values; a key whose values are all taken out is dropped.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public class MultiHashMap<TKey, TValue, TContainer> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>> where TContainer : ICollection<TValue>
    {
        private readonly Dictionary<TKey, TContainer> map = new Dictionary<TKey, TContainer>();
        private readonly IContainerManipulator<TValue, TContainer> manipulator;

        public MultiHashMap(IContainerManipulator<TValue, TContainer> manipulator)
        {
            this.manipulator = manipulator;
        }

        public ICollection<TKey> Keys
        {
            get { return map.Keys; }
        }

        /// <summary>The values of a key; a key with no values throws KeyNotFoundException.</summary>
        public TContainer this[TKey key]
        {
            get { return map[key]; }
        }

        /// <summary>The number of keys.</summary>
        public int Count
        {
            get { return map.Count; }
        }

        /// <summary>Takes the values out of the key's collection.</summary>
        public void RemoveValues(TKey key, IEnumerable<TValue> values)
        {
            TContainer container;
            if (!map.TryGetValue(key, out container))
                return;
            foreach (TValue value in values)
                container.Remove(value);
            if (container.Count == 0)
                map.Remove(key);
        }

        public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, TContainer> entry in map)
                yield return new KeyValuePair<TKey, ICollection<TValue>>(entry.Key, entry.Value);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool ContainsKey(TKey key)
        {
            return map.ContainsKey(key);
        }

        /// <summary>Adds each of the values to the key's values.</summary>
        public void PutValues(TKey key, IEnumerable<TValue> values)
        {
            foreach (TValue value in values)
                PutValue(key, value);
        }

        /// <summary>Takes one value out of the key's values (see <see cref="RemoveValue"/>); false when it was not there.</summary>
        public bool DeleteValue(TKey key, TValue value)
        {
            bool had = ContainsValue(key, value);
            RemoveValue(key, value);
            return had;
        }

        public bool ContainsValue(TKey key, TValue value)
        {
            TContainer container;
            return map.TryGetValue(key, out container) && container.Contains(value);
        }

        /// <summary>Adds the value to the key's collection; true when the collection grew (a set keeps a value once).</summary>
        public bool PutValue(TKey key, TValue value)
        {
            TContainer container;
            if (!map.TryGetValue(key, out container))
            {
                container = manipulator.Create();
                map.Add(key, container);
            }
            int count = container.Count;
            manipulator.Add(container, value);
            return container.Count > count;
        }

        public void AddValue(TKey key, TValue value)
        {
            PutValue(key, value);
        }

        /// <summary>Removes the value from the key's values; a key left with none is removed.</summary>
        public void RemoveValue(TKey key, TValue value)
        {
            TContainer container;
            if (map.TryGetValue(key, out container) && container.Remove(value) && container.Count == 0)
            {
                map.Remove(key);
            }
        }

        /// <summary>Removes the key with all its values.</summary>
        public bool Remove(TKey key)
        {
            return map.Remove(key);
        }

        public void Clear()
        {
            map.Clear();
        }

        public bool TryGetValue(TKey key, out ICollection<TValue> values)
        {
            TContainer container;
            bool found = map.TryGetValue(key, out container);
            values = container;
            return found;
        }
    }
}
