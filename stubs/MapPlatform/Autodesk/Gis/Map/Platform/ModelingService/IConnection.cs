// Stand-in for the map platform's modeling connection: the modeling schemas over one feature data connection, whose classes it builds from that connection's classes; as a feature data connection it is the inner one, except that a describe shows the modeling schemas.
using System;
using System.Collections.Generic;
using System.Linq;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IConnection : OSGeo.FDO.Connections.IConnection
    {
        private readonly bool ownsFdoConnection;

        internal IConnection(OSGeo.FDO.Connections.IConnection fdoConnection, bool ownsFdoConnection)
        {
            InternalFdoConnection = fdoConnection ?? throw new ArgumentNullException(nameof(fdoConnection));
            this.ownsFdoConnection = ownsFdoConnection;
        }

        public OSGeo.FDO.Connections.IConnection InternalFdoConnection { get; private set; }

        public ISchemaCollection SchemaCollection { get; } = new ISchemaCollection();

        /// <summary>A class over one feature data class; with <paramref name="createProperties"/> it gets that class's properties.</summary>
        public IMsClass CreateSimpleClass(string name, string schemaName, string fdoClassName, bool readOnly, bool isLogicalTopologyClass, bool createProperties)
        {
            var msClass = new IMsClass(name, readOnly) { IsLogicalTopologyClass = isLogicalTopologyClass };
            ClassDefinition fdoClass = FindFdoClass(schemaName, fdoClassName);
            if (createProperties)
                msClass.AddProperties(fdoClass, name => name);
            return msClass;
        }

        /// <summary>
        /// A class joining two feature data classes (<paramref name="className1"/>.<paramref name="joinProperty1"/> =
        /// <paramref name="className2"/>.<paramref name="joinProperty2"/>). Each property's original name is
        /// "&lt;class&gt;_&lt;property&gt;"; it is shown under the plain property name where no property of the other class
        /// has that name, else under the original name.
        /// </summary>
        public IMsClass CreateLogicalClassForTwoClasses(string name, string schemaName, string className1, string joinProperty1, string className2, string joinProperty2,
            ExtractMode extractMode, ExtractBackwardsMode extractBackwardsMode, bool createProperties)
        {
            ClassDefinition first = FindFdoClass(schemaName, className1);
            ClassDefinition second = FindFdoClass(schemaName, className2);
            if (first.Properties.All(p => p.Name != joinProperty1) || second.Properties.All(p => p.Name != joinProperty2))
                throw new InvalidOperationException("The classes " + className1 + " and " + className2 + " have no join properties " + joinProperty1 + " and " + joinProperty2);
            var msClass = new IMsClass(name, false)
            {
                LogicalClass = true,
                LogicalJoin = new[] { className1, joinProperty1, className2, joinProperty2 }
            };
            if (createProperties)
            {
                msClass.AddProperties(first, property => second.Properties.Any(p => p.Name == property) ? className1 + "_" + property : property);
                msClass.AddProperties(second, property => first.Properties.Any(p => p.Name == property) ? className2 + "_" + property : property);
            }
            return msClass;
        }

        /// <summary>Relates each child object to one parent object (child property = parent property); the relationship is kept by the child class.</summary>
        public Relationship CreateRelationship(string name, IMsClass childClass, string childPropertyName, IMsClass parentClass, string parentPropertyName, DeleteRule deleteRule,
            CloneMode cloneMode, CloneBackwardsMode cloneBackwardsMode, ExtractMode extractMode, ExtractBackwardsMode extractBackwardsMode)
        {
            var relationship = new Relationship(name, childPropertyName, parentClass)
            {
                DeleteRule = deleteRule,
                CloneMode = cloneMode,
                ExtractBackwardsMode = extractBackwardsMode
            };
            childClass.Relationships.Add(relationship);
            return relationship;
        }

        /// <summary>The class of the feature data schema (of any schema when none is named); an error when there is none.</summary>
        internal ClassDefinition FindFdoClass(string schemaName, string className)
        {
            using (var describe = (IDescribeSchema)InternalFdoConnection.CreateCommand(CommandType.CommandType_DescribeSchema))
            {
                foreach (FeatureSchema schema in describe.Execute())
                    if (string.IsNullOrEmpty(schemaName) || schema.Name == schemaName)
                        foreach (ClassDefinition definition in schema.Classes)
                            if (definition.Name == className)
                                return definition;
            }
            throw new OSGeo.FDO.Common.Exception("The feature data schema " + schemaName + " has no class " + className);
        }

        public OSGeo.FDO.Connections.IConnectionInfo ConnectionInfo => InternalFdoConnection.ConnectionInfo;

        public OSGeo.FDO.Connections.Capabilities.ICommandCapabilities CommandCapabilities => InternalFdoConnection.CommandCapabilities;

        public OSGeo.FDO.Connections.Capabilities.IExpressionCapabilities ExpressionCapabilities => InternalFdoConnection.ExpressionCapabilities;

        public OSGeo.FDO.Connections.Capabilities.IFilterCapabilities FilterCapabilities => InternalFdoConnection.FilterCapabilities;

        public OSGeo.FDO.Connections.Capabilities.ISchemaCapabilities SchemaCapabilities => InternalFdoConnection.SchemaCapabilities;

        public string ConnectionString
        {
            get { return InternalFdoConnection.ConnectionString; }
            set { InternalFdoConnection.ConnectionString = value; }
        }

        public OSGeo.FDO.Common.Io.IoStream Configuration
        {
            set { InternalFdoConnection.Configuration = value; }
        }

        public OSGeo.FDO.Connections.ConnectionState ConnectionState => InternalFdoConnection.ConnectionState;

        public OSGeo.FDO.Connections.ConnectionState Open() => InternalFdoConnection.Open();

        public void Close() => InternalFdoConnection.Close();

        /// <summary>A describe shows the modeling schemas; every other command is the inner connection's.</summary>
        public ICommand CreateCommand(CommandType commandType)
        {
            return commandType == CommandType.CommandType_DescribeSchema ? new DescribeModelingSchemas(this) : InternalFdoConnection.CreateCommand(commandType);
        }

        /// <summary>Each modeling schema as a feature data schema: its classes with their properties under their modeling names and descriptions.</summary>
        private class DescribeModelingSchemas : IDescribeSchema
        {
            private readonly IConnection connection;

            public DescribeModelingSchemas(IConnection connection)
            {
                this.connection = connection;
            }

            public string SchemaName { get; set; }

            public OSGeo.FDO.Common.StringCollection ClassNames { get; set; }

            public FeatureSchemaCollection Execute()
            {
                var schemas = new FeatureSchemaCollection();
                foreach (ISchema schema in connection.SchemaCollection.Schemas)
                {
                    if (!string.IsNullOrEmpty(SchemaName) && schema.Name != SchemaName)
                        continue;
                    var fdoSchema = new FeatureSchema(schema.Name, schema.Description);
                    for (int i = 0; i < schema.ClassCollection.Count; i++)
                        fdoSchema.Classes.Add(ToFdoClass(schema.ClassCollection[i]));
                    schemas.Add(fdoSchema);
                }
                return schemas;
            }

            private static ClassDefinition ToFdoClass(IMsClass msClass)
            {
                ClassDefinition definition = msClass.Spatial ? (ClassDefinition)new FeatureClass(msClass.Name, msClass.Description) : new Class(msClass.Name, msClass.Description);
                foreach (IProperty property in msClass.PropertyCollection)
                {
                    PropertyDefinition fdoProperty = property.IsGeometry
                        ? (PropertyDefinition)new GeometricPropertyDefinition(property.Name, property.Description)
                        : new DataPropertyDefinition(property.Name, property.Description) { DataType = property.DataType };
                    definition.Properties.Add(fdoProperty);
                    if (msClass.IdentityProperties.Contains(property))
                        definition.IdentityProperties.Add((DataPropertyDefinition)fdoProperty);
                    if (fdoProperty is GeometricPropertyDefinition geometry && definition is FeatureClass featureClass)
                        featureClass.GeometryProperty = geometry;
                }
                return definition;
            }

            public void Dispose()
            {
            }
        }

        public void Dispose()
        {
            if (ownsFdoConnection && InternalFdoConnection != null)
                InternalFdoConnection.Dispose();
            InternalFdoConnection = null;
        }
    }
}
