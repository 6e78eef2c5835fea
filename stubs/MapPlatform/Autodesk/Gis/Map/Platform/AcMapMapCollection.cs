// Stand-in for the map platform's maps of a drawing, found by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMapCollection : IEnumerable<AcMapMap>
    {
        private readonly List<AcMapMap> maps;

        internal AcMapMapCollection(List<AcMapMap> maps)
        {
            this.maps = maps;
        }

        public int Count => maps.Count;

        public AcMapMap GetItem(string name)
        {
            AcMapMap map = maps.Find(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
            if (map == null)
                throw new OSGeo.MapGuide.MgException("No map " + name);
            return map;
        }

        public IEnumerator<AcMapMap> GetEnumerator() => ((IEnumerable<AcMapMap>)maps.ToArray()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
