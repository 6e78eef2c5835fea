// Stand-in for the map platform's event data of a change to a map's layers: the name of the layer.
using System;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMappingEventArgs : EventArgs
    {
        public AcMapMappingEventArgs(string name)
        {
            Name = name;
        }

        public AcMapMappingEventArgs(AcMapMap map)
            : this(map.Name)
        {
            Map = map;
        }

        public string Name { get; }

        /// <summary>The map concerned, for events about a whole map.</summary>
        public AcMapMap Map { get; }
    }
}
