// Stand-in for a provider's connection (no provider is here): properties and state; the SQL run and the schemas applied are kept per data source, and a configuration document renames and picks what a describe shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using OSGeo.FDO.Commands;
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
        private XmlDocument configuration;

        public ProviderConnection(string providerName)
        {
            info = new Info(providerName);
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

        public int[] Commands => new[] { (int)CommandType.SQLCommand, (int)CommandType.CommandType_DescribeSchema, (int)CommandType.CommandType_ApplySchema };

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

        /// <summary>Opens; the SDF, SHP and raster providers open an existing file or folder only.</summary>
        public ConnectionState Open()
        {
            string kind = info.ProviderName.Split('.').Length > 1 ? info.ProviderName.Split('.')[1] : string.Empty;
            foreach (string name in kind == "SDF" || kind == "SHP" || kind == "Raster" ? new[] { "File", "DefaultFileLocation", "DefaultRasterFileLocation" } : new string[0])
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
            if (commandType == CommandType.CommandType_DescribeSchema || commandType == CommandType.CommandType_ApplySchema)
                return new SchemaCommand(this);
            if (commandType == CommandType.CommandType_GetSpatialContexts)
                return new SpatialContextsCommand();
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

        /// <summary>No provider here stores spatial contexts, so the reader reads none.</summary>
        private class SpatialContextsCommand : Commands.SpatialContext.IGetSpatialContexts
        {
            public Commands.SpatialContext.ISpatialContextReader Execute() => new Reader();

            public void Dispose()
            {
            }

            private class Reader : Commands.SpatialContext.ISpatialContextReader
            {
                public bool ReadNext() => false;

                public string GetName() => throw new InvalidOperationException("No spatial context was read");

                public string GetCoordinateSystemWkt() => throw new InvalidOperationException("No spatial context was read");

                public void Dispose()
                {
                }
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
