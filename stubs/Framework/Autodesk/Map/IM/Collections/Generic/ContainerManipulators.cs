// Stand-in for the framework's container manipulators: how a multi-map creates and fills the collection of one key (a list or a set).
using System.Collections.Generic;

namespace Autodesk.Map.IM.Collections.Generic
{
    public static class ContainerManipulators
    {
        /// <summary>Collects the distinct values of one key in a set.</summary>
        public sealed class HashSetManipulator<T> : IContainerManipulator<T, HashSet<T>>
        {
            public static readonly HashSetManipulator<T> Instance = new HashSetManipulator<T>();

            private HashSetManipulator()
            {
            }

            public HashSet<T> Create()
            {
                return new HashSet<T>();
            }

            public void Add(HashSet<T> container, T value)
            {
                container.Add(value);
            }
        }

        /// <summary>Collects the values of one key in a list, in the order they are put.</summary>
        public sealed class CollectingListManipulator<T> : IContainerManipulator<T, List<T>>
        {
            public static readonly CollectingListManipulator<T> Instance = new CollectingListManipulator<T>();

            private CollectingListManipulator()
            {
            }

            public List<T> Create()
            {
                return new List<T>();
            }

            public void Add(List<T> container, T value)
            {
                container.Add(value);
            }
        }

        /// <summary>Keeps the values of one key in a list.</summary>
        public sealed class ListManipulator<T> : IContainerManipulator<T, List<T>>
        {
            public static readonly ListManipulator<T> Instance = new ListManipulator<T>();

            private ListManipulator()
            {
            }

            public List<T> Create()
            {
                return new List<T>();
            }

            public void Add(List<T> container, T value)
            {
                container.Add(value);
            }
        }
    }
}
