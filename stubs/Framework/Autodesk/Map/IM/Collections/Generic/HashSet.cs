// Stand-in for the framework's hash set: a set of distinct values.
namespace Autodesk.Map.IM.Collections.Generic
{
    public class HashSet<T> : System.Collections.Generic.HashSet<T>
    {
        public HashSet()
        {
        }

        public HashSet(System.Collections.Generic.IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }

        /// <summary>A new set of the same values.</summary>
        public HashSet<T> Clone()
        {
            var clone = new HashSet<T>(Comparer);
            clone.UnionWith(this);
            return clone;
        }

        /// <summary>Adds the value unless the set holds it already; true when it was added.</summary>
        public bool Put(T value)
        {
            return Add(value);
        }
    }
}
