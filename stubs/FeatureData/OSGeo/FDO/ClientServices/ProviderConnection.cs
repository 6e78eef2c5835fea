// Stand-in for a provider's connection (no provider is here): properties and state; the SQL run and the schemas applied are kept per data source, and a configuration document renames and picks what a describe shows; the SQLite provider reads the schema and rows of its file and writes its rows, as do the Oracle and SQL Server Spatial providers with a data store's SQLite file; the PostgreSQL and MySQL providers those of their server's database.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using OSGeo.FDO.Commands.Feature;
using System.Xml;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.DataStore;
using OSGeo.FDO.Commands.SQL;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Common.Io;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.ClientServices
{
    public class ProviderConnection : IConnection, ICommandCapabilities, IExpressionCapabilities, IFilterCapabilities, ISchemaCapabilities
    {
        private static readonly Dictionary<string, List<string>> statementsBySource = new Dictionary<string, List<string>>();
        private static readonly Dictionary<string, FeatureSchemaCollection> schemasBySource = new Dictionary<string, FeatureSchemaCollection>();
        private readonly Info info;
        private readonly ServerStore server;
        private XmlDocument configuration;

        public ProviderConnection(string providerName)
        {
            info = new Info(providerName);
            server = ServerStore.Of(providerName, info.GetProperty);
        }

        /// <summary>
        /// The SQL statements run, in order, on any connection to the same data source (same provider
        /// and properties).
        /// </summary>
        public IList<string> ExecutedStatements => OfSource(statementsBySource);

        /// <summary>The schemas applied to the data source (same provider and properties).</summary>
        private FeatureSchemaCollection StoredSchemas => OfSource(schemasBySource);

        private T OfSource<T>(Dictionary<string, T> bySource) where T : new()
        {
            string source = info.ProviderName + ";" + ConnectionString;
            lock (bySource)
            {
                T value;
                if (!bySource.TryGetValue(source, out value))
                    bySource.Add(source, value = new T());
                return value;
            }
        }

        public IConnectionInfo ConnectionInfo => info;

        public ICommandCapabilities CommandCapabilities => this;

        public IExpressionCapabilities ExpressionCapabilities => this;

        public IFilterCapabilities FilterCapabilities => this;

        public ISchemaCapabilities SchemaCapabilities => this;

        /// <summary>The store keeps schemas by name, so it holds several.</summary>
        public bool SupportsMultipleSchemas => true;

        public int[] Commands => new[] { (int)CommandType.SQLCommand, (int)CommandType.CommandType_DescribeSchema, (int)CommandType.CommandType_ApplySchema, (int)CommandType.CommandType_Select, (int)CommandType.CommandType_SelectAggregates, (int)CommandType.CommandType_GetSpatialContexts };

        /// <summary>Plain values only: the parse checks quotes and parentheses, and no function is known.</summary>
        public ExpressionType[] ExpressionTypes => new[] { ExpressionType.ExpressionType_Basic };

        public FunctionDefinitionCollection Functions { get; } = new FunctionDefinitionCollection();

        public ConditionType[] ConditionTypes => new[] { ConditionType.ConditionType_Comparison, ConditionType.ConditionType_Like, ConditionType.ConditionType_In, ConditionType.ConditionType_Null };

        public DistanceOperations[] DistanceOperations => new DistanceOperations[0];

        public SpatialOperations[] SpatialOperations => new SpatialOperations[0];

        public string ConnectionString
        {
            get { return string.Join(";", Array.ConvertAll(info.PropertyNames, name => name + "=" + info.GetProperty(name))); }
            set
            {
                foreach (string pair in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    info.SetProperty(pair.Substring(0, equals).Trim(), pair.Substring(equals + 1));
                }
            }
        }

        /// <summary>
        /// A document &lt;SchemaMapping&gt; of &lt;Schema Name NewName&gt; elements, each holding &lt;Class Name NewName&gt;
        /// elements that hold &lt;Property Name NewName&gt; elements: a describe then shows only the listed schemas, classes
        /// and properties, under their new names (or their stored names where NewName is missing).
        /// </summary>
        public IoStream Configuration
        {
            set
            {
                configuration = new XmlDocument();
                configuration.Load(new StreamReader(value.Stream));
            }
        }

        public ConnectionState ConnectionState { get; private set; } = ConnectionState.ConnectionState_Closed;

        /// <summary>
        /// The data stores created through a connection, per provider: each one's properties (its DataStore, the
        /// Service it is on, the Username and Password that created it).
        /// </summary>
        private static readonly Dictionary<string, List<Dictionary<string, string>>> dataStoresByProvider = new Dictionary<string, List<Dictionary<string, string>>>();

        /// <summary>
        /// The folder where the Oracle or SQL Server Spatial provider plays its database server (setting "OracleDirectory" or
        /// "SQLServerSpatialDirectory" of the program's config file, relative to the program's folder or absolute; by default
        /// "Oracle" or "SQLServerSpatial" there): a data store of a service is the SQLite file "DATASTORE@SERVICE.sqlite" in
        /// it. Null for other providers.
        /// </summary>
        private static string DataStoreFolder(string providerName)
        {
            string kind = providerName.Split('.').Length > 1 ? providerName.Split('.')[1] : string.Empty;
            if (kind != "Oracle" && kind != "SQLServerSpatial")
                return null;
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings[kind + "Directory"] ?? kind);
        }

        /// <summary>The file name of a data store of a service (characters a file name cannot hold become '_').</summary>
        public static string DataStoreFileName(string dataStore, string service)
        {
            string name = dataStore + "@" + service;
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { ':', '/', '\\' }))
                name = name.Replace(c, '_');
            return name + ".sqlite";
        }

        /// <summary>
        /// The data stores on a service: for a provider playing its server with files, one per data store file of the
        /// service (its DataStore, the Service, and its one version, LIVE: the files keep no others); else those created.
        /// </summary>
        private static List<Dictionary<string, string>> DataStoresOn(string providerName, string service)
        {
            string folder = DataStoreFolder(providerName);
            if (folder != null)
            {
                string suffix = DataStoreFileName(string.Empty, service);
                return (service != null && Directory.Exists(folder) ? Directory.GetFiles(folder, "*.sqlite") : new string[0])
                    .Select(Path.GetFileName).Where(file => file.Length > suffix.Length && file.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    .Select(file => new Dictionary<string, string> { { "DataStore", file.Substring(0, file.Length - suffix.Length) }, { "Service", service }, { "Version", "LIVE" } })
                    .ToList();
            }
            lock (dataStoresByProvider)
            {
                List<Dictionary<string, string>> stores;
                if (!dataStoresByProvider.TryGetValue(providerName, out stores))
                    return new List<Dictionary<string, string>>();
                return stores.FindAll(store => ValueOf(store, "Service") == service);
            }
        }

        private static string ValueOf(Dictionary<string, string> properties, string name)
        {
            string value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Opens; the SDF, SHP, SQLite and raster providers open an existing file or folder only. The Oracle and SQL Server
        /// Spatial providers, and a provider with created data stores, play their database server, which answers in Oracle's
        /// codes (SQL Server's in its own words): a Service that holds none of their data stores is not resolved, and an
        /// account that created none of the created ones there is refused.
        /// </summary>
        public ConnectionState Open()
        {
            // The PostgreSQL and MySQL providers log in to their server.
            server?.Login();
            string kind = info.ProviderName.Split('.').Length > 1 ? info.ProviderName.Split('.')[1] : string.Empty;
            foreach (string name in kind == "SDF" || kind == "SHP" || kind == "SQLite" || kind == "Raster" ? new[] { "File", "DefaultFileLocation", "DefaultRasterFileLocation" } : new string[0])
            {
                string path = info.GetProperty(name);
                if (path != null && !System.IO.File.Exists(path) && !System.IO.Directory.Exists(path))
                    throw new Common.Exception("'" + path + "' does not exist (" + name + ")");
            }
            string service = info.GetProperty("Service");
            string folder = DataStoreFolder(info.ProviderName);
            bool isServer;
            lock (dataStoresByProvider)
                isServer = dataStoresByProvider.ContainsKey(info.ProviderName) || folder != null;
            if (isServer && service != null)
            {
                List<Dictionary<string, string>> stores = DataStoresOn(info.ProviderName, service);
                if (stores.Count == 0)
                    throw new Common.Exception(kind == "SQLServerSpatial" ? "The server '" + service + "' was not found or was not accessible"
                        : "ORA-12154: the service '" + service + "' cannot be resolved");
                if (folder == null && !stores.Exists(store => ValueOf(store, "Username") == info.GetProperty("Username") && ValueOf(store, "Password") == info.GetProperty("Password")))
                    throw new Common.Exception("ORA-01017: the user name or password is not valid");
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
            if (commandType == CommandType.CommandType_DescribeSchema || commandType == CommandType.CommandType_ApplySchema)
                return new SchemaCommand(this);
            if (commandType == CommandType.CommandType_Select || commandType == CommandType.CommandType_SelectAggregates)
                return new SelectCommand(this);
            if (commandType == CommandType.CommandType_Insert || commandType == CommandType.CommandType_Update || commandType == CommandType.CommandType_Delete)
                return new WriteCommand(this, commandType);
            if (commandType == CommandType.CommandType_CreateDataStore)
                return new CreateDataStoreCommand(this);
            if (commandType == CommandType.CommandType_GetSpatialContexts)
                return new SpatialContextsCommand(SqliteFile == null ? new List<string[]>() : SqliteStore.SpatialContexts(SqliteFile));
            if (commandType != CommandType.SQLCommand)
                throw new NotSupportedException("Command " + commandType + " is not supported by " + info.ProviderName);
            return new SqlCommand(this);
        }

        /// <summary>The stored schemas, or, with a configuration, the listed parts of them under their new names.</summary>
        private FeatureSchemaCollection DescribeSchema()
        {
            if (ConnectionState != ConnectionState.ConnectionState_Open)
                throw new InvalidOperationException("Connection is not open");
            FeatureSchemaCollection stored = StoredSchemas;
            if (SqliteFile != null && !stored.Contains("Default"))
            {
                stored = new FeatureSchemaCollection();
                foreach (FeatureSchema schema in StoredSchemas)
                    stored.Add(schema);
                stored.Add(SqliteStore.Describe(SqliteFile));
            }
            if (server != null)
                stored = server.Describe(stored);
            if (configuration == null)
                return stored;
            var schemas = new FeatureSchemaCollection();
            foreach (XmlElement schemaMapping in configuration.DocumentElement.SelectNodes("Schema"))
            {
                FeatureSchema storedSchema = Find(stored, schemaMapping);
                if (storedSchema == null) continue;
                var schema = new FeatureSchema(NewName(schemaMapping), storedSchema.Description);
                foreach (XmlElement classMapping in schemaMapping.SelectNodes("Class"))
                {
                    ClassDefinition storedClass = Find(storedSchema.Classes, classMapping);
                    if (storedClass == null) continue;
                    var featureClass = new FeatureClass(NewName(classMapping), storedClass.Description);
                    foreach (XmlElement propertyMapping in classMapping.SelectNodes("Property"))
                    {
                        PropertyDefinition storedProperty = Find(storedClass.Properties, propertyMapping);
                        if (storedProperty == null) continue;
                        PropertyDefinition property = storedProperty.CopyAs<PropertyDefinition>(NewName(propertyMapping));
                        featureClass.Properties.Add(property);
                        if (storedClass.IdentityProperties.Contains(storedProperty as DataPropertyDefinition))
                            featureClass.IdentityProperties.Add((DataPropertyDefinition)property);
                    }
                    schema.Classes.Add(featureClass);
                }
                schemas.Add(schema);
            }
            return schemas;
        }

        private static T Find<T>(IEnumerable<T> elements, XmlElement mapping) where T : SchemaElement
        {
            foreach (T element in elements)
                if (element.Name == mapping.GetAttribute("Name"))
                    return element;
            return null;
        }

        private static string NewName(XmlElement mapping)
        {
            return mapping.HasAttribute("NewName") ? mapping.GetAttribute("NewName") : mapping.GetAttribute("Name");
        }

        /// <summary>The existing file an SQLite provider's connection reads, or that of the data store of an Oracle or SQL Server Spatial one, else null.</summary>
        private string SqliteFile
        {
            get
            {
                string[] parts = info.ProviderName.Split('.');
                string folder = DataStoreFolder(info.ProviderName), dataStore = info.GetProperty("DataStore"), service = info.GetProperty("Service");
                string file = folder == null ? info.GetProperty("File") : string.IsNullOrEmpty(dataStore) || service == null ? null : Path.Combine(folder, DataStoreFileName(dataStore, service));
                return (parts.Length > 1 && parts[1] == "SQLite" || folder != null) && file != null && System.IO.File.Exists(file) ? file : null;
            }
        }

        /// <summary>The class of the name ("Schema:Class", or "Class" or ":Class" in any schema) and its rows (those of the SQLite file's or the database server's table; none otherwise).</summary>
        private ClassDefinition FindClass(string className, out List<Dictionary<string, object>> rows)
        {
            foreach (FeatureSchema schema in DescribeSchema())
                foreach (ClassDefinition definition in schema.Classes)
                    if (definition.Name == className.TrimStart(':') || schema.Name + ":" + definition.Name == className)
                    {
                        rows = SqliteFile != null && schema.Name == "Default" ? SqliteStore.Rows(SqliteFile, definition.Name) : server?.Rows(definition) ?? new List<Dictionary<string, object>>();
                        return definition;
                    }
            throw new Common.Exception("The class " + className + " does not exist");
        }

        /// <summary>Puts the schema in the store in place of the one of the same name.</summary>
        private void ApplySchema(FeatureSchema schema)
        {
            FeatureSchemaCollection stored = StoredSchemas;
            FeatureSchema old = Find(stored, schema.Name);
            if (old != null)
                stored.Remove(old);
            stored.Add(schema);
        }

        private static FeatureSchema Find(FeatureSchemaCollection schemas, string name)
        {
            foreach (FeatureSchema schema in schemas)
                if (schema.Name == name)
                    return schema;
            return null;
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

            /// <summary>Files for the file providers, a web server for WFS and WMS, a database server for the rest.</summary>
            public ProviderDatastoreType ProviderDatastoreType
            {
                get
                {
                    string kind = ProviderName.Split('.').Length > 1 ? ProviderName.Split('.')[1] : string.Empty;
                    if (kind == "SDF" || kind == "SHP" || kind == "SQLite" || kind == "Raster" || kind == "DWG")
                        return ProviderDatastoreType.ProviderDatastoreType_File;
                    return kind == "WFS" || kind == "WMS" ? ProviderDatastoreType.ProviderDatastoreType_WebServer : ProviderDatastoreType.ProviderDatastoreType_RDBMS;
                }
            }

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

            /// <summary>No provider's property definitions are here, so a property has no default value.</summary>
            public string GetPropertyDefault(string name) => string.Empty;

            /// <summary>
            /// The choices of a property: its values among the data stores on this provider and Service, else
            /// its value, once set; the DataStore of the PostgreSQL and MySQL providers: their server's databases.
            /// </summary>
            public string[] EnumeratePropertyValues(string name)
            {
                ServerStore server = ServerStore.Of(ProviderName, GetProperty);
                if (server != null && name == "DataStore")
                    return server.DataStores();
                var values = new List<string>();
                foreach (Dictionary<string, string> store in DataStoresOn(ProviderName, GetProperty("Service")))
                {
                    string value = ValueOf(store, name);
                    if (value != null && !values.Contains(value))
                        values.Add(value);
                }
                if (values.Count == 0 && !string.IsNullOrEmpty(GetProperty(name)))
                    values.Add(GetProperty(name));
                return values.ToArray();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>Creates a data store: the connection's properties with the data store's own (its DataStore name).</summary>
        private class CreateDataStoreCommand : ICreateDataStore
        {
            private readonly ProviderConnection connection;

            public CreateDataStoreCommand(ProviderConnection connection)
            {
                this.connection = connection;
            }

            public IConnectionPropertyDictionary DataStoreProperties { get; } = new Info(null);

            public void Execute()
            {
                var store = new Dictionary<string, string>();
                foreach (IConnectionPropertyDictionary properties in new[] { connection.info, DataStoreProperties })
                    foreach (string name in properties.PropertyNames)
                        store[name] = properties.GetProperty(name);
                lock (dataStoresByProvider)
                {
                    List<Dictionary<string, string>> stores;
                    if (!dataStoresByProvider.TryGetValue(connection.info.ProviderName, out stores))
                        dataStoresByProvider.Add(connection.info.ProviderName, stores = new List<Dictionary<string, string>>());
                    stores.Add(store);
                }
            }

            public void Dispose()
            {
            }
        }

        private class SchemaCommand : IDescribeSchema, IApplySchema
        {
            private readonly ProviderConnection connection;

            public SchemaCommand(ProviderConnection connection)
            {
                this.connection = connection;
            }

            public FeatureSchema FeatureSchema { get; set; }

            public string SchemaName { get; set; }

            public Common.StringCollection ClassNames { get; set; } = new Common.StringCollection();

            /// <summary>The schemas (only the one named, when a name is set), each with only the named classes (by name or "Schema:Class") when classes are named; a schema without them is left out.</summary>
            public FeatureSchemaCollection Execute()
            {
                FeatureSchemaCollection all = connection.DescribeSchema();
                var schemas = new FeatureSchemaCollection();
                foreach (FeatureSchema schema in all)
                {
                    if (!string.IsNullOrEmpty(SchemaName) && schema.Name != SchemaName)
                        continue;
                    if (ClassNames == null || ClassNames.Count == 0)
                    {
                        schemas.Add(schema);
                        continue;
                    }
                    var named = new FeatureSchema(schema.Name, schema.Description);
                    foreach (ClassDefinition definition in schema.Classes)
                        foreach (Common.StringElement className in ClassNames)
                            if (definition.Name == className.String || schema.Name + ":" + definition.Name == className.String)
                                named.Classes.Add(definition);
                    if (named.Classes.Count > 0)
                        schemas.Add(named);
                }
                return schemas;
            }

            void IApplySchema.Execute() => connection.ApplySchema(FeatureSchema);

            public void Dispose()
            {
            }
        }

        /// <summary>The spatial contexts of the SQLite provider's file (its spatial_ref_sys rows); other providers here store none.</summary>
        private class SpatialContextsCommand : Commands.SpatialContext.IGetSpatialContexts
        {
            private readonly IList<string[]> contexts;

            public SpatialContextsCommand(IList<string[]> contexts)
            {
                this.contexts = contexts;
            }

            public Commands.SpatialContext.ISpatialContextReader Execute() => new Reader(contexts);

            public void Dispose()
            {
            }

            /// <summary>Reads (name, coordinate system name, WKT) rows.</summary>
            private class Reader : Commands.SpatialContext.ISpatialContextReader
            {
                private readonly IList<string[]> contexts;
                private int position = -1;

                public Reader(IList<string[]> contexts)
                {
                    this.contexts = contexts;
                }

                public bool ReadNext() => ++position < contexts.Count;

                private string[] Current
                {
                    get
                    {
                        if (position < 0 || position >= contexts.Count)
                            throw new InvalidOperationException("No spatial context was read");
                        return contexts[position];
                    }
                }

                public string GetName() => Current[0];

                public string GetCoordinateSystem() => Current[1];

                public string GetCoordinateSystemWkt() => Current[2];

                public void Dispose()
                {
                }
            }
        }

        /// <summary>A select of a class's rows that meet the filter; as an aggregate select, the distinct values of the named properties, or COUNT values.</summary>
        private class SelectCommand : ISelect, ISelectAggregates
        {
            private readonly ProviderConnection connection;
            private string className;

            public SelectCommand(ProviderConnection connection)
            {
                this.connection = connection;
            }

            public Expression.IdentifierCollection PropertyNames { get; } = new Expression.IdentifierCollection();

            public Filter.Filter Filter { get; set; }

            public bool Distinct { get; set; }

            public void SetFeatureClassName(string value) => className = value;

            public void SetFilter(string value) => Filter = string.IsNullOrEmpty(value) ? null : OSGeo.FDO.Filter.Filter.Parse(value);

            public void Prepare()
            {
            }

            protected ClassDefinition Select(out List<Dictionary<string, object>> rows)
            {
                if (connection.ConnectionState != ConnectionState.ConnectionState_Open)
                    throw new InvalidOperationException("Connection is not open");
                ClassDefinition definition = connection.FindClass(className, out rows);
                rows = rows.Where(row => OSGeo.FDO.Filter.FilterEvaluator.Matches(Filter, name => row.TryGetValue(name, out object value) ? value : null)).ToList();
                return definition;
            }

            IFeatureReader ISelect.Execute()
            {
                List<Dictionary<string, object>> rows;
                return new RowReader(Select(out rows), rows);
            }

            IDataReader ISelectAggregates.Execute()
            {
                List<Dictionary<string, object>> rows;
                ClassDefinition definition = Select(out rows);
                var computed = PropertyNames.OfType<Expression.ComputedIdentifier>().ToList();
                if (computed.Count > 0)
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    foreach (Expression.ComputedIdentifier identifier in computed)
                    {
                        var function = identifier.Expression as Expression.Function;
                        if (function == null || !string.Equals(function.Name, "COUNT", StringComparison.OrdinalIgnoreCase))
                            throw new Common.Exception("Only COUNT is computed here: " + identifier.Expression);
                        string counted = function.Arguments.Count > 0 ? (function.Arguments[0] as Expression.Identifier)?.Name : null;
                        row[identifier.Name] = (long)rows.Count(r => counted == null || (r.TryGetValue(counted, out object v) && v != null));
                    }
                    return new RowReader(null, new List<Dictionary<string, object>> { row });
                }
                var names = PropertyNames.Select(p => p.Name).ToList();
                var values = rows.Select(r => names.ToDictionary(n => n, n => r.TryGetValue(n, out object v) ? v : null, StringComparer.OrdinalIgnoreCase)).ToList();
                if (Distinct)
                    values = values.GroupBy(v => string.Join("\n", names.Select(n => Convert.ToString(v[n], System.Globalization.CultureInfo.InvariantCulture))))
                        .Select(g => g.First()).ToList();
                return new RowReader(definition, values);
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// An insert of a row of the property values into the SQLite provider's file or the database server's table, or an update (to the property values)
        /// or delete of the rows of the class that meet the filter, each found by its identity properties.
        /// </summary>
        private class WriteCommand : SelectCommand, IInsert, IUpdate, IDelete
        {
            private readonly ProviderConnection connection;
            private readonly CommandType kind;

            public WriteCommand(ProviderConnection connection, CommandType kind)
                : base(connection)
            {
                this.connection = connection;
                this.kind = kind;
            }

            public PropertyValueCollection PropertyValues { get; } = new PropertyValueCollection();

            public int Execute()
            {
                List<Dictionary<string, object>> rows;
                ClassDefinition definition = Select(out rows);
                ServerStore server = connection.server;
                if (connection.SqliteFile == null && server == null)
                    throw new Common.Exception("Only the SQLite provider's file and the database servers are written here");
                Func<string, string> quote = server == null ? Quote : (Func<string, string>)server.Quote;
                Func<string, IDictionary<string, object>, int> write = server == null ? (statement, v) => SqliteStore.Write(connection.SqliteFile, statement, v) : (Func<string, IDictionary<string, object>, int>)server.Write;
                var values = new Dictionary<string, object>();
                List<string> names = PropertyValues.Select(p => quote(p.Name.Name)).ToList();
                var placeholders = new List<string>();
                foreach (PropertyValue value in PropertyValues)
                {
                    string parameter = "v" + placeholders.Count;
                    values.Add(parameter, value.Value is GeometryValue geometry ? Fgf.ToText(geometry.Geometry)
                        : value.Value is Int64Value number ? number.Int64 : value.Value is DoubleValue real ? real.Double : (object)(value.Value as StringValue)?.String);
                    placeholders.Add(server?.Value(parameter, definition.Properties[value.Name.Name], values) ?? "@" + parameter);
                }
                string table = server?.Table(definition) ?? Quote(definition.Name);
                if (kind == CommandType.CommandType_Insert)
                    return write("INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", placeholders) + ")", values);
                int written = 0;
                string change = kind == CommandType.CommandType_Delete ? "DELETE FROM " + table : "UPDATE " + table + " SET " + string.Join(", ", names.Select((n, i) => n + " = " + placeholders[i]));
                foreach (Dictionary<string, object> row in rows)
                {
                    foreach (DataPropertyDefinition identity in definition.IdentityProperties)
                        values["k" + identity.Name] = row[identity.Name];
                    written += write(change + " WHERE " + string.Join(" AND ", definition.IdentityProperties.Cast<DataPropertyDefinition>().Select(p => quote(p.Name) + " = @k" + p.Name)), values);
                }
                return written;
            }

            private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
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
