// Stand-in for the framework's multi-map: each key holds a collection of values.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public class MultiHashMap<TKey, TValue, TContainer> where TContainer : ICollection<TValue>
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

        public bool ContainsKey(TKey key)
        {
            return map.ContainsKey(key);
        }

        /// <summary>Takes the key with all its values out; false when it had none.</summary>
        public bool Remove(TKey key)
        {
            return map.Remove(key);
        }

        /// <summary>Adds each of the values to the key's values.</summary>
        public void PutValues(TKey key, IEnumerable<TValue> values)
        {
            foreach (TValue value in values)
                PutValue(key, value);
        }

        /// <summary>Takes one value out of the key's values (the key goes when none is left); false when it was not there.</summary>
        public bool RemoveValue(TKey key, TValue value)
        {
            TContainer container;
            if (!map.TryGetValue(key, out container) || !container.Remove(value))
                return false;
            if (container.Count == 0)
                map.Remove(key);
            return true;
        }

        /// <summary>Takes one value out of the key's values; the same as <see cref="RemoveValue"/>.</summary>
        public bool DeleteValue(TKey key, TValue value)
        {
            return RemoveValue(key, value);
        }

        public bool ContainsValue(TKey key, TValue value)
        {
            TContainer container;
            return map.TryGetValue(key, out container) && container.Contains(value);
        }

        public void PutValue(TKey key, TValue value)
        {
            TContainer container;
            if (!map.TryGetValue(key, out container))
            {
                container = manipulator.Create();
                map.Add(key, container);
            }
            manipulator.Add(container, value);
        }
    }
}
