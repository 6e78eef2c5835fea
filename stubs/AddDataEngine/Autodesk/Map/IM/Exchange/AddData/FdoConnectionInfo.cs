// Stand-in for the add-data engine's connection information of a source: provider and connection string, the parameters the source was made with, and the open connection and its schemas.
using System;
using System.Linq;
using Autodesk.Map.IM.Collections.Generic;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class FdoConnectionInfo
    {
        private IConnection connection;
        private FeatureSchemaCollection schemaList;

        public string ProviderName { get; set; }

        /// <summary>"name=value" pairs separated by ';'.</summary>
        public string ConnectionString { get; set; }

        /// <summary>The connection string without its password.</summary>
        public string SafeConnectionString
        {
            get
            {
                return string.Join(";", (ConnectionString ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(p => !p.Trim().StartsWith("Password=", StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>Tells connections to different stores apart: the provider and the safe connection string.</summary>
        public string ConnectionId => ProviderName + ":" + SafeConnectionString;

        /// <summary>The parameters the source was made with.</summary>
        public HashMap<string, string> Dictionary { get; } = new HashMap<string, string>();

        /// <summary>The open connection: the one given, else one opened with the provider and connection string.</summary>
        public IConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    IConnection opened = FeatureAccessManager.GetConnectionManager().CreateConnection(ProviderName);
                    opened.ConnectionString = ConnectionString ?? string.Empty;
                    opened.Open();
                    connection = opened;
                }
                return connection;
            }
            set
            {
                connection = value;
                schemaList = null;
            }
        }

        /// <summary>The schemas of the connection, read once.</summary>
        public FeatureSchemaCollection SchemaList
        {
            get
            {
                if (schemaList == null)
                {
                    using (var describe = (IDescribeSchema)Connection.CreateCommand(CommandType.CommandType_DescribeSchema))
                        schemaList = describe.Execute();
                }
                return schemaList;
            }
        }
    }
}
