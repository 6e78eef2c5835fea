// Stand-in for the map platform's feature service: the schemas of each feature source, held in memory, one feature data connection per feature source document, made from its stored document (provider and parameters) or from the drawing's feature source of that id, and the events around each feature the map writes (a change no handler takes is written to the feature source).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapFeatureService
    {
        private readonly Dictionary<string, List<MgFeatureSchema>> schemas = new Dictionary<string, List<MgFeatureSchema>>();
        private readonly Dictionary<string, IConnection> connections = new Dictionary<string, IConnection>();
        private readonly Dictionary<string, IConnection> latestConnections = new Dictionary<string, IConnection>();

        public event EventHandler<AcMapFeatureToBeEventArgs> FeatureToBeInserted;
        public event EventHandler<AcMapFeatureEventArgs> FeatureInserted;
        public event EventHandler<AcMapFeatureEventArgs> FeatureInsertCancelled;
        public event EventHandler<AcMapFeatureToBeEventArgs> FeatureToBeUpdated;
        public event EventHandler<AcMapFeatureEventArgs> FeatureUpdated;
        public event EventHandler<AcMapFeatureEventArgs> FeatureUpdateCancelled;
        public event EventHandler<AcMapFeatureToBeEventArgs> FeatureToBeDeleted;
        public event EventHandler<AcMapFeatureEventArgs> FeatureDeleted;
        public event EventHandler<AcMapFeatureEventArgs> FeatureDeleteCancelled;

        /// <summary>
        /// Writes a new feature to the feature source as the map does when one is drawn: raises FeatureToBeInserted;
        /// a cancelled write raises FeatureInsertCancelled and false is returned; a write a handler has handled ends
        /// there; else the feature is written to the feature source and FeatureInserted follows.
        /// </summary>
        public bool InsertFeature(MgResourceIdentifier featureSourceId, AcMapFeature feature, bool undoing = false)
        {
            return Write(new AcMapFeatureToBeEventArgs(featureSourceId, feature, null, undoing), FeatureToBeInserted, FeatureInserted, FeatureInsertCancelled, CommandType.CommandType_Insert);
        }

        /// <summary>Writes a changed feature (<paramref name="originalFeature"/> as it was) with the events of an update, as <see cref="InsertFeature"/>.</summary>
        public bool UpdateFeature(MgResourceIdentifier featureSourceId, AcMapFeature feature, AcMapFeature originalFeature, bool undoing = false)
        {
            return Write(new AcMapFeatureToBeEventArgs(featureSourceId, feature, originalFeature, undoing), FeatureToBeUpdated, FeatureUpdated, FeatureUpdateCancelled, CommandType.CommandType_Update);
        }

        /// <summary>Deletes a feature with the events of a delete, as <see cref="InsertFeature"/>.</summary>
        public bool DeleteFeature(MgResourceIdentifier featureSourceId, AcMapFeature feature, bool undoing = false)
        {
            return Write(new AcMapFeatureToBeEventArgs(featureSourceId, feature, null, undoing), FeatureToBeDeleted, FeatureDeleted, FeatureDeleteCancelled, CommandType.CommandType_Delete);
        }

        private bool Write(AcMapFeatureToBeEventArgs args, EventHandler<AcMapFeatureToBeEventArgs> toBe, EventHandler<AcMapFeatureEventArgs> done, EventHandler<AcMapFeatureEventArgs> cancelled, CommandType kind)
        {
            toBe?.Invoke(this, args);
            if (args.GetCancelled())
            {
                cancelled?.Invoke(this, new AcMapFeatureEventArgs(args.GetResourceIdentifier(), args.GetFeature(), args.IsUndoing()));
                return false;
            }
            if (!args.GetHandled())
            {
                Store(kind, args.GetResourceIdentifier(), args.GetFeature());
                done?.Invoke(this, new AcMapFeatureEventArgs(args.GetResourceIdentifier(), args.GetFeature(), args.IsUndoing()));
            }
            return true;
        }

        /// <summary>
        /// Writes a change no handler took through the feature source's connection: the feature's properties inserted (its
        /// geometry as the class's geometry property), or set on or deleted from the feature its identity names; the layers
        /// of the current map that show the class are then drawn again.
        /// </summary>
        private void Store(CommandType kind, MgResourceIdentifier featureSourceId, AcMapFeature feature)
        {
            string className = feature.GetClassDefinition().GetName();
            IConnection connection = GetFdoConnection(featureSourceId);
            var select = (ISelect)connection.CreateCommand(CommandType.CommandType_Select);
            select.SetFeatureClassName(className);
            string geometryName = (select.Execute().GetClassDefinition() as OSGeo.FDO.Schema.FeatureClass)?.GeometryProperty?.Name;
            var values = new PropertyValueCollection();
            foreach (MgProperty property in feature.GetProperties())
                values.Add(new PropertyValue(property is MgGeometryProperty ? geometryName : property.GetName(), ValueOf(property)));
            string filter = string.Join(" AND ", feature.GetIdentity().Cast<MgProperty>().Select(p => p.GetName() + " = " + ValueOf(p)));
            using (ICommand command = connection.CreateCommand(kind))
            {
                if (kind == CommandType.CommandType_Insert)
                {
                    var insert = (IInsert)command;
                    insert.SetFeatureClassName(className);
                    values.ToList().ForEach(insert.PropertyValues.Add);
                    insert.Execute();
                }
                else if (kind == CommandType.CommandType_Update)
                {
                    var update = (IUpdate)command;
                    update.SetFeatureClassName(className);
                    update.SetFilter(filter);
                    values.ToList().ForEach(update.PropertyValues.Add);
                    update.Execute();
                }
                else
                {
                    var delete = (IDelete)command;
                    delete.SetFeatureClassName(className);
                    delete.SetFilter(filter);
                    delete.Execute();
                }
            }
            foreach (AcMapLayer layer in AcMapMap.GetCurrentMap()?.GetLayers().OfType<AcMapLayer>() ?? Enumerable.Empty<AcMapLayer>())
                if (layer.FeatureSourceId == featureSourceId.ToString() && layer.FeatureClassName == className)
                    layer.ForceRefresh();
        }

        /// <summary>The property's value as a feature data literal: a geometry (AGF, laid out as FGF), a number or a text; null when unset.</summary>
        private static OSGeo.FDO.Expression.Expression ValueOf(MgProperty property)
        {
            if ((property as MgNullableProperty)?.IsNull() == true)
                return null;
            if (property is MgGeometryProperty geometry)
            {
                var agf = new byte[geometry.GetValue().GetLength()];
                geometry.GetValue().Rewind();
                geometry.GetValue().Read(agf, agf.Length);
                return new GeometryValue(agf);
            }
            if (property is MgInt64Property number)
                return new Int64Value(number.GetValue());
            if (property is MgInt32Property integer)
                return new Int64Value(integer.GetValue());
            if (property is MgDoubleProperty real)
                return new DoubleValue(real.GetValue());
            return new StringValue(((MgStringProperty)property).GetValue());
        }

        /// <summary>
        /// The open connection of the feature source, made on first use from the provider and parameters of its
        /// document in the resource service (of the active drawing), anew for another document under the same id; a
        /// source the active drawing lacks is the one last connected under the id; an unknown source throws.
        /// </summary>
        public IConnection GetFdoConnection(MgResourceIdentifier featureSourceId)
        {
            lock (connections)
            {
                IConnection connection;
                var resources = (MgResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);
                string content;
                try
                {
                    content = resources.GetResourceContent(featureSourceId).ToString();
                }
                catch (MgResourceNotFoundException)
                {
                    if (latestConnections.TryGetValue(featureSourceId.ToString(), out connection))
                        return connection;
                    // A feature source the drawing's feature source manager holds instead.
                    var drawing = AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    IGWSFeatureSource featureSource = drawing == null ? null : AcMapFeatureSourceManager.GetInstance(drawing.Database).Find(featureSourceId.ToString());
                    if (featureSource == null)
                        throw;
                    connection = featureSource.CreateFdoConnection();
                    latestConnections[featureSourceId.ToString()] = connection;
                    return connection;
                }
                string key = featureSourceId + "\n" + content;
                if (connections.TryGetValue(key, out connection))
                    return connection;
                XElement source = XDocument.Parse(content).Root;
                connection = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager()
                    .CreateConnection((string)source.Elements().FirstOrDefault(e => e.Name.LocalName == "Provider"));
                foreach (XElement parameter in source.Elements().Where(e => e.Name.LocalName == "Parameter"))
                    connection.ConnectionInfo.ConnectionProperties.SetProperty(
                        (string)parameter.Elements().First(e => e.Name.LocalName == "Name"),
                        (string)parameter.Elements().FirstOrDefault(e => e.Name.LocalName == "Value") ?? string.Empty);
                connection.Open();
                connections.Add(key, connection);
                latestConnections[featureSourceId.ToString()] = connection;
                return connection;
            }
        }

        /// <summary>Whether a connection to the feature source can be opened.</summary>
        public bool TestConnection(MgResourceIdentifier featureSourceId)
        {
            try
            {
                return GetFdoConnection(featureSourceId).ConnectionState == ConnectionState.ConnectionState_Open;
            }
            catch (MgException)
            {
                return false;
            }
            catch (OSGeo.FDO.Common.Exception)
            {
                return false;
            }
        }

        /// <summary>Adds the schema to the feature source, or replaces its schema of the same name.</summary>
        public void ApplySchema(MgResourceIdentifier featureSourceId, MgFeatureSchema schema)
        {
            lock (schemas)
            {
                List<MgFeatureSchema> list;
                if (!schemas.TryGetValue(featureSourceId.ToString(), out list))
                    schemas.Add(featureSourceId.ToString(), list = new List<MgFeatureSchema>());
                list.RemoveAll(s => s.Name == schema.Name);
                list.Add(schema);
            }
        }

        /// <summary>The feature source's schemas of the name (any when empty).</summary>
        public MgFeatureSchemaCollection DescribeSchema(MgResourceIdentifier featureSourceId, string schemaName)
        {
            return DescribeSchema(featureSourceId, schemaName, null);
        }

        /// <summary>
        /// The feature source's schemas of the name (any when empty) that hold at least one of the classes
        /// (any when none are named).
        /// </summary>
        public MgFeatureSchemaCollection DescribeSchema(MgResourceIdentifier featureSourceId, string schemaName, MgStringCollection classNames)
        {
            var result = new MgFeatureSchemaCollection();
            lock (schemas)
            {
                List<MgFeatureSchema> list;
                // A feature source that no schema was applied to (in any drawing) describes none.
                if (!schemas.TryGetValue(featureSourceId.ToString(), out list))
                    return result;
                foreach (MgFeatureSchema schema in list)
                {
                    if (!string.IsNullOrEmpty(schemaName) && schema.Name != schemaName)
                        continue;
                    bool holds = classNames == null || classNames.Count == 0;
                    foreach (string className in classNames ?? new MgStringCollection())
                        holds |= schema.ClassNames.Contains(className);
                    if (holds)
                        result.Add(schema);
                }
            }
            return result;
        }
    }
}
