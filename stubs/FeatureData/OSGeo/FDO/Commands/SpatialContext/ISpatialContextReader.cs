// Stand-in for the feature data objects reader of spatial contexts: name and coordinate system of each.
using System;

namespace OSGeo.FDO.Commands.SpatialContext
{
    public interface ISpatialContextReader : IDisposable
    {
        bool ReadNext();

        string GetName();

        string GetCoordinateSystemWkt();

        /// <summary>The name of the coordinate system.</summary>
        string GetCoordinateSystem();
    }
}
