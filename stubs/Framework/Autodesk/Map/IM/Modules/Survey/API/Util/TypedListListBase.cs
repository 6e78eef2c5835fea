// Stand-in for the survey API's typed bindable list of loaded records.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public class TypedListListBase<T> : BindingListBase<T>
    {
        public TypedListListBase()
        {
        }

        /// <summary>An empty list; the capacity is a hint only.</summary>
        public TypedListListBase(int capacity)
        {
        }

        public TypedListListBase(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }
    }
}
