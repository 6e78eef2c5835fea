// Stand-in for the map platform's maps of a drawing, found by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMapCollection : IEnumerable<AcMapMap>
    {
        private readonly List<AcMapMap> maps;
        private readonly AcMapMapManagementService service;

        internal AcMapMapCollection(List<AcMapMap> maps, AcMapMapManagementService service)
        {
            this.maps = maps;
            this.service = service;
        }

        /// <summary>Adds the map to the drawing's maps; a name in use throws.</summary>
        public void Add(AcMapMap map)
        {
            if (Contains(map.Name))
                throw new OSGeo.MapGuide.MgException("The map " + map.Name + " exists already");
            maps.Add(map);
            service.OnMapAdded(map);
        }

        /// <summary>Takes the map out of the drawing's maps; false when it was not among them.</summary>
        public bool Remove(AcMapMap map) => maps.Remove(map);

        public bool Contains(string name) => maps.Exists(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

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
