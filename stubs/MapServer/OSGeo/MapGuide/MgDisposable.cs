// Stand-in for the map server's base of objects that hold native resources: disposing releases nothing here.
using System;

namespace OSGeo.MapGuide
{
    public abstract class MgDisposable : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
