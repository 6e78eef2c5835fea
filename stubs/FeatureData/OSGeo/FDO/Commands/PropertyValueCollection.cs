// Stand-in for the feature data objects API's list of property values.
using System.Collections;
using System.Collections.Generic;

namespace OSGeo.FDO.Commands
{
    /// <summary>
    /// Unlike the FDO collection, this one cannot insert, remove or clear items.
    /// </summary>
    public class PropertyValueCollection : IEnumerable<PropertyValue>
    {
        private readonly List<PropertyValue> values = new List<PropertyValue>();

        public int Count => values.Count;

        public void Add(PropertyValue value) => values.Add(value);

        public PropertyValue GetItem(int index) => values[index];

        public IEnumerator<PropertyValue> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
