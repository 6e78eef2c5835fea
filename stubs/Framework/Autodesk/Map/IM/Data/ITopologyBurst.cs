// Stand-in for the framework's topology burst: while it is open, the topology of a feature class is updated once at its end instead of after each edit.
using System;

namespace Autodesk.Map.IM.Data
{
    public interface ITopologyBurst : IDisposable
    {
    }
}
