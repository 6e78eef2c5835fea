// Stand-in for the map platform's data of a resource event.
using System;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapResourceEventArgs : EventArgs
    {
    }
}
