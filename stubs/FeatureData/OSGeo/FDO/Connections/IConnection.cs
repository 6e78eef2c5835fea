// Stand-in for the feature data objects connection interface.
using System;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections.Capabilities;

namespace OSGeo.FDO.Connections
{
    public interface IConnection : IDisposable
    {
        IConnectionInfo ConnectionInfo { get; }

        ICommandCapabilities CommandCapabilities { get; }

        ConnectionState ConnectionState { get; }

        ConnectionState Open();

        void Close();

        ICommand CreateCommand(CommandType commandType);
    }
}
