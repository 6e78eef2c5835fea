// Stand-in for the feature data objects command base interface.
using System;

namespace OSGeo.FDO.Commands
{
    public interface ICommand : IDisposable
    {
    }
}
