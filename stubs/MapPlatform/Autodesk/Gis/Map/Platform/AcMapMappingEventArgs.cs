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

        public string Name { get; }
    }
}
