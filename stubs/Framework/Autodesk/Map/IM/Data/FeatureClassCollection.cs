// Stand-in for the framework's feature classes of a connection, held in memory and found by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassCollection : IEnumerable<FeatureClass>
    {
        private readonly Dictionary<string, FeatureClass> classes = new Dictionary<string, FeatureClass>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The feature class of that name, or null.</summary>
        public FeatureClass this[string name]
        {
            get
            {
                FeatureClass featureClass;
                return name != null && classes.TryGetValue(name, out featureClass) ? featureClass : null;
            }
        }

        public bool Contains(string name) => this[name] != null;

        public void Add(FeatureClass featureClass) => classes[featureClass.Name] = featureClass;

        public IEnumerator<FeatureClass> GetEnumerator() => classes.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
