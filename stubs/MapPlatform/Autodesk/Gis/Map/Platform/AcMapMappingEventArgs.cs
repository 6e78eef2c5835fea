// Stand-in for the map platform's event data of a change to a map or its layers: the map and the name of the layer.
using System;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMappingEventArgs : EventArgs
    {
        public AcMapMappingEventArgs(string name)
        {
            Name = name;
        }

        public AcMapMappingEventArgs(AcMapMap map, string name)
            : this(name)
        {
            Map = map;
        }

        /// <summary>The map the change is on; null when only the layer's name is told.</summary>
        public AcMapMap Map { get; }

        public string Name { get; }
    }
}
