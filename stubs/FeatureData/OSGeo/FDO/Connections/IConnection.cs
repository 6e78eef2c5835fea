// Stand-in for the feature data objects connection interface.
using System;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Common.Io;
using OSGeo.FDO.Connections.Capabilities;

namespace OSGeo.FDO.Connections
{
    public interface IConnection : IDisposable
    {
        IConnectionInfo ConnectionInfo { get; }

        ICommandCapabilities CommandCapabilities { get; }

        IExpressionCapabilities ExpressionCapabilities { get; }

        IFilterCapabilities FilterCapabilities { get; }

        ISchemaCapabilities SchemaCapabilities { get; }

        /// <summary>The connection properties as "name=value" pairs separated by ';'.</summary>
        string ConnectionString { get; set; }

        /// <summary>The provider's configuration document, read when it is set.</summary>
        IoStream Configuration { set; }

        ConnectionState ConnectionState { get; }

        ConnectionState Open();

        void Close();

        ICommand CreateCommand(CommandType commandType);
    }
}
