/*
 * Keeps keyed values in a dictionary for lookup and a parallel key list for insertion order. Every
 * write goes through the indexer setter or Add, which call OnValidate before changing anything, so
 * a throwing OnValidate leaves the collection as it was, and call an after-hook once both stores
 * agree. Remove calls no hook.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Util
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A keyed collection that keeps the order in which its entries were added and lets derived
    /// classes check a value before it goes in (<see cref="OnValidate"/>) and react after it went in
    /// (<see cref="OnInsertComplete"/>, <see cref="OnSetComplete"/>). Enumerating it gives the values.
    /// </summary>
    internal abstract class DictionaryCollectionBase<TKey, TValue> : IEnumerable<TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Keys in insertion order; a key keeps its first position when its value is later
        /// replaced.
        /// </summary>
        private readonly List<TKey> order = new List<TKey>();

        public int Count
        {
            get { return order.Count; }
        }

        protected TValue this[TKey key]
        {
            get
            {
                return items[key];
            }
            set
            {
                OnValidate(key, value);
                TValue oldValue;
                // Replacing keeps the key's place in order, so only the dictionary changes.
                if (items.TryGetValue(key, out oldValue))
                {
                    items[key] = value;
                    OnSetComplete(key, oldValue, value);
                }
                else
                {
                    items.Add(key, value);
                    order.Add(key);
                    OnInsertComplete(key, value);
                }
            }
        }

        protected ICollection<TKey> Keys
        {
            // A live read-only view of the order list, unlike Values, which builds a new list on
            // each call.
            get { return order.AsReadOnly(); }
        }

        protected ICollection<TValue> Values
        {
            get { return order.ConvertAll(key => items[key]).AsReadOnly(); }
        }

        protected void Add(TKey key, TValue value)
        {
            OnValidate(key, value);
            // Throws on a duplicate key before order is touched, so both stores stay in step;
            // OnValidate has already run by then.
            items.Add(key, value);
            order.Add(key);
            OnInsertComplete(key, value);
        }

        protected bool ContainsKey(TKey key)
        {
            return items.ContainsKey(key);
        }

        protected bool Remove(TKey key)
        {
            if (!items.Remove(key))
            {
                return false;
            }
            // Linear search through the order list; it runs only when the dictionary held the key.
            order.Remove(key);
            return true;
        }

        protected virtual void OnValidate(TKey key, TValue value)
        {
        }

        protected virtual void OnInsertComplete(TKey key, TValue value)
        {
        }

        protected virtual void OnSetComplete(TKey key, TValue oldValue, TValue newValue)
        {
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            // Iterates a copy taken at this call, so changes made during the loop do not show up
            // in it.
            return Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
