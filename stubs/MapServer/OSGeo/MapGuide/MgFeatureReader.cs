// Stand-in for the map server's feature reader: steps through features held in memory, each a property collection.
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgFeatureReader
    {
        private readonly IEnumerator<MgPropertyCollection> features;

        public MgFeatureReader(IEnumerable<MgPropertyCollection> features)
        {
            this.features = features.GetEnumerator();
        }

        /// <summary>Moves to the next feature; false past the last one.</summary>
        public bool ReadNext() => features.MoveNext();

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
