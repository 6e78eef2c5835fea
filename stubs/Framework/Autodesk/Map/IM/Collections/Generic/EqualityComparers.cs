// Stand-in for the framework's equality comparers.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.Map.IM.Collections.Generic
{
    public static class EqualityComparers
    {
        /// <summary>Compares by reference: two distinct objects are different even when they compare equal.</summary>
        public sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
        {
            public static readonly ReferenceEqualityComparer<T> Instance = new ReferenceEqualityComparer<T>();

            private ReferenceEqualityComparer()
            {
            }

            public bool Equals(T x, T y) => ReferenceEquals(x, y);

            public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
