// Stand-in for a provider's connection (no provider is here): properties and state; the SQL run is kept per data source.
using System;
using System.Collections.Generic;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.SQL;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;

namespace OSGeo.FDO.ClientServices
{
    public class ProviderConnection : IConnection, ICommandCapabilities
    {
        private static readonly Dictionary<string, List<string>> statementsBySource = new Dictionary<string, List<string>>();
        private readonly Info info;

        public ProviderConnection(string providerName)
        {
            info = new Info(providerName);
        }

        /// <summary>
        /// The SQL statements run, in order, on any connection to the same data source (same provider
        /// and properties).
        /// </summary>
        public IList<string> ExecutedStatements
        {
            get
            {
                string source = info.ProviderName;
                foreach (string name in info.PropertyNames)
                    source += ";" + name + "=" + info.GetProperty(name);
                lock (statementsBySource)
                {
                    List<string> statements;
                    if (!statementsBySource.TryGetValue(source, out statements))
                        statementsBySource.Add(source, statements = new List<string>());
                    return statements;
                }
            }
        }

        public IConnectionInfo ConnectionInfo => info;

        public ICommandCapabilities CommandCapabilities => this;

        public int[] Commands => new[] { (int)CommandType.SQLCommand };

        public ConnectionState ConnectionState { get; private set; } = ConnectionState.ConnectionState_Closed;

        public ConnectionState Open()
        {
            ConnectionState = ConnectionState.ConnectionState_Open;
            return ConnectionState;
        }

        public void Close()
        {
            ConnectionState = ConnectionState.ConnectionState_Closed;
        }

        public ICommand CreateCommand(CommandType commandType)
        {
            if (commandType != CommandType.SQLCommand)
                throw new NotSupportedException("Command " + commandType + " is not supported by " + info.ProviderName);
            return new SqlCommand(this);
        }

        public void Dispose()
        {
            Close();
        }

        private class Info : IConnectionInfo, IConnectionPropertyDictionary
        {
            private readonly SortedDictionary<string, string> properties = new SortedDictionary<string, string>();

            public Info(string providerName)
            {
                ProviderName = providerName;
            }

            public string ProviderName { get; }

            public IConnectionPropertyDictionary ConnectionProperties => this;

            public string[] PropertyNames => new List<string>(properties.Keys).ToArray();

            public void SetProperty(string name, string value)
            {
                properties[name] = value;
            }

            public string GetProperty(string name)
            {
                string value;
                return properties.TryGetValue(name, out value) ? value : null;
            }

            public void Dispose()
            {
            }
        }

        private class SqlCommand : ISQLCommand
        {
            private readonly ProviderConnection connection;

            public SqlCommand(ProviderConnection connection)
            {
                this.connection = connection;
            }

            public string SQLStatement { get; set; }

            public int ExecuteNonQuery()
            {
                if (connection.ConnectionState != ConnectionState.ConnectionState_Open)
                    throw new InvalidOperationException("Connection is not open");
                connection.ExecutedStatements.Add(SQLStatement);
                return 0;
            }

            public void Dispose()
            {
            }
        }
    }
}
