// Stand-in for the map server's feature reader: steps through features held in memory, each a property collection.
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgFeatureReader : MgDisposable
    {
        private readonly IEnumerator<MgPropertyCollection> features;
        private readonly MgPropertyCollection first;

        /// <summary>Features of one class: each holds the same properties in the same order.</summary>
        public MgFeatureReader(IEnumerable<MgPropertyCollection> features)
        {
            List<MgPropertyCollection> all = features.ToList();
            first = all.FirstOrDefault();
            this.features = all.GetEnumerator();
        }

        /// <summary>Moves to the next feature; false past the last one.</summary>
        public bool ReadNext() => features.MoveNext();

        /// <summary>The position of the class's property of that name, or -1 (also when the reader holds no feature).</summary>
        public int GetPropertyIndex(string propertyName) => first == null ? -1 : first.IndexOf(propertyName);

        /// <summary>The value of the current feature's integer property at the position.</summary>
        public long GetInt64(int index)
        {
            MgProperty property = features.Current.GetItem(index);
            var int64 = property as MgInt64Property;
            return int64 != null ? int64.GetValue() : ((MgInt32Property)property).GetValue();
        }

        /// <summary>The AGF bytes of the current feature's geometry property of that name.</summary>
        /// <exception cref="MgException">The feature has no such geometry.</exception>
        public MgByteReader GetGeometry(string propertyName)
        {
            var property = features.Current.OfType<MgGeometryProperty>().FirstOrDefault(p => p.GetName() == propertyName);
            if (property == null || property.IsNull())
                throw new MgException("No geometry " + propertyName);
            return property.GetValue();
        }
    }
}
