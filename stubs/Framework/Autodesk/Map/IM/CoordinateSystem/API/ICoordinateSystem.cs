// Stand-in for the framework's coordinate system: a named system (the coordinate system library is not here).
using System;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICoordinateSystem : IDisposable
    {
        /// <summary>The system's code, or the name its WKT gives.</summary>
        string Name { get; }

        /// <summary>The system's EPSG number; null when its code names none.</summary>
        int? EpsgID { get; }

        /// <summary>Whether the system is a plane (projected) one.</summary>
        bool IsCartesian { get; }

        /// <summary>The unit of the system's coordinates; a system whose unit is not known throws CoordinateSystemException.</summary>
        Data.UnitSupport.MeasuringUnit Unit { get; }
    }
}
