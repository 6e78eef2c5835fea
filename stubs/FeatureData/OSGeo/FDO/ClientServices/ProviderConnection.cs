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

        /// <summary>Opens; a file or folder that a file provider's location property names must exist.</summary>
        public ConnectionState Open()
        {
            foreach (string name in new[] { "File", "DefaultFileLocation", "DefaultRasterFileLocation" })
            {
                string path = info.GetProperty(name);
                if (path != null && !System.IO.File.Exists(path) && !System.IO.Directory.Exists(path))
                    throw new Common.Exception("'" + path + "' does not exist (" + name + ")");
            }
            ConnectionState = ConnectionState.ConnectionState_Open;
            return ConnectionState;
        }

        public void Close()
        {
            ConnectionState = ConnectionState.ConnectionState_Closed;
        }

        public ICommand CreateCommand(CommandType commandType)
        {
            if (commandType == CommandType.DescribeSchema)
                return new DescribeSchema(this);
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

            /// <summary>The choices of a property: its value, once set.</summary>
            public string[] EnumeratePropertyValues(string name)
            {
                string value = GetProperty(name);
                return string.IsNullOrEmpty(value) ? new string[0] : new[] { value };
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The schemas of the data source: a folder of shape files (DefaultFileLocation) holds one feature class per
        /// .shp file, with its geometry; other sources describe no classes.
        /// </summary>
        private class DescribeSchema : Commands.Schema.IDescribeSchema
        {
            private readonly ProviderConnection connection;

            public DescribeSchema(ProviderConnection connection)
            {
                this.connection = connection;
            }

            public IConnection Connection => connection;

            public Schema.FeatureSchemaCollection Execute()
            {
                if (connection.ConnectionState != ConnectionState.ConnectionState_Open)
                    throw new InvalidOperationException("Connection is not open");
                var schemas = new Schema.FeatureSchemaCollection();
                string folder = connection.info.GetProperty("DefaultFileLocation");
                if (folder == null || !System.IO.Directory.Exists(folder))
                    return schemas;
                var schema = new Schema.FeatureSchema("Default", string.Empty);
                foreach (string file in System.IO.Directory.GetFiles(folder, "*.shp"))
                {
                    var featureClass = new Schema.FeatureClass(System.IO.Path.GetFileNameWithoutExtension(file), string.Empty);
                    featureClass.Properties.Add(new Schema.GeometricPropertyDefinition("Geometry", string.Empty));
                    schema.Classes.Add(featureClass);
                }
                schemas.Add(schema);
                return schemas;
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
