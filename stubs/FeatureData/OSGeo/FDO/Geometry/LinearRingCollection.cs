// Stand-in for the feature data objects ring collection (a polygon's holes).
using System;
using System.Collections.ObjectModel;

namespace OSGeo.FDO.Geometry
{
    public class LinearRingCollection : Collection<ILinearRing>, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
