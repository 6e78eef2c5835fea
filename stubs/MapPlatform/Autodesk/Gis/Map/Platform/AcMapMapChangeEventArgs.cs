// Stand-in for the map platform's event data of a change of the current map: the map now current.
using System;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapMapChangeEventArgs : AcMapMappingEventArgs
    {
        public AcMapMapChangeEventArgs(AcMapMap map)
            : base(map, map.Name)
        {
        }
    }
}
