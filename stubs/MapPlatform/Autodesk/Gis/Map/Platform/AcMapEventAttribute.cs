// Stand-in for the map platform's mark of a method that handles one of its events.
using System;

namespace Autodesk.Gis.Map.Platform
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AcMapEventAttribute : Attribute
    {
    }
}
