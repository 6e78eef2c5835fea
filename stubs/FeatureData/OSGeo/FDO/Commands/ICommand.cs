// Stand-in for the feature data objects command base interface.
using System;
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.Commands
{
    public interface ICommand : IDisposable
    {
        IConnection Connection { get; }
    }
}
