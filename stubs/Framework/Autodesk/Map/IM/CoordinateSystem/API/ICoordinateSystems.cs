// Stand-in for the framework's coordinate system catalog: makes systems from a code or a WKT text.
using System;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICoordinateSystems : IDisposable
    {
        ICoordinateSystem CreateFromCode(string code);

        ICoordinateSystem CreateFromWKT(string wkt);
    }
}
