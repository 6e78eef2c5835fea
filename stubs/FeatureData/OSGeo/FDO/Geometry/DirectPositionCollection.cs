// Stand-in for the feature data objects position collection.
using System;
using System.Collections.ObjectModel;

namespace OSGeo.FDO.Geometry
{
    public class DirectPositionCollection : Collection<IDirectPosition>, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
