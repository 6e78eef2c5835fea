// Stand-in for the feature data objects geometry.
using System;

namespace OSGeo.FDO.Geometry
{
    public interface IGeometry : IDisposable
    {
    }
}
