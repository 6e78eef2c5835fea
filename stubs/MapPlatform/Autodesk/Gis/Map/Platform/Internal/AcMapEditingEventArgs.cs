// Stand-in for the map platform's event data of a digitizing: the layer styling it and the properties the geometry goes into.
using System;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapEditingEventArgs : EventArgs
    {
        public AcMapEditingEventArgs(AcMapLayer layer, MgPropertyCollection properties)
        {
            Layer = layer;
            Properties = properties;
        }

        public AcMapLayer Layer { get; }

        public MgPropertyCollection Properties { get; }
    }
}
