// Stand-in for the add-data engine's target of the active document: its classes offered as the model enabled schema (part 050) over the document's feature source, each feature written into the tables behind its modeling class.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.ModelEnabling;
using OSGeo.MapGuide;
using FdoConnection = OSGeo.FDO.Connections.IConnection;
using ModelingConnection = Autodesk.Gis.Map.Platform.ModelingService.IConnection;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class CurrentTBDatabaseTarget : TopobaseTargetBase
    {
        private ModelEnabler modelEnabler;
        private ModelingConnection modelingConnection;

        public CurrentTBDatabaseTarget()
            : base(ActiveConnection())
        {
        }

        private static TBConnection ActiveConnection()
        {
            Forms.Document document = Forms.Application.Active?.Documents.Active;
            if (document == null)
                throw new AddDataException("No industry model is active.");
            return document.Connection;
        }

        /// <summary>
        /// The modeling connection, made on first use: the model enabler builds the document's schema over the feature
        /// data connection of its feature source (of its database's file when it has none).
        /// </summary>
        public override FdoConnection Connection
        {
            get
            {
                if (modelingConnection == null)
                {
                    FdoConnection fdoConnection = string.IsNullOrEmpty(TBConnection.FeatureSource)
                        ? StoreConnection
                        : ((AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService)).GetFdoConnection(new MgResourceIdentifier(TBConnection.FeatureSource));
                    var enabler = new ModelEnabler(TBConnection, fdoConnection);
                    try
                    {
                        enabler.InitializeModelingService();
                    }
                    catch
                    {
                        enabler.Dispose();
                        throw;
                    }
                    modelEnabler = enabler;
                    modelingConnection = ClassFactory.GetModelingServiceInstance().Connections.Last(c => c.InternalFdoConnection == fdoConnection);
                }
                return modelingConnection;
            }
        }

        private IMsClass ModelingClass(string className)
        {
            var connection = (ModelingConnection)Connection;
            IMsClass msClass = connection.SchemaCollection[ModelEnabler.IndustryModelSchemaName].ClassCollection.FindItem(className);
            if (msClass == null)
                throw new AddDataException("The industry model has no class " + className);
            return msClass;
        }

        /// <summary>The domain of the column the modeling property shows.</summary>
        public override Domain GetAttributeValueDomain(string className, string propertyName)
        {
            IProperty property = ModelingClass(className).PropertyCollection.FirstOrDefault(p => p.Name == propertyName);
            return property == null ? null : DomainOf(TBConnection, property.FdoClassName, property.FdoPropertyName);
        }

        /// <summary>The table behind a modeling class whose properties all come from one table.</summary>
        protected override string TableOf(string className)
        {
            List<string> tables = ModelingClass(className).PropertyCollection.Select(p => p.FdoClassName).Distinct().ToList();
            if (tables.Count != 1)
                throw new AddDataException("The class " + className + " is not stored in one table");
            return tables[0];
        }

        /// <summary>
        /// Writes the values into the tables behind the modeling class; a logical class writes its second table first
        /// and joins the row of its first table to it. A view based class cannot be written.
        /// </summary>
        public override void InsertFeature(string className, IDictionary<string, object> values)
        {
            IMsClass msClass = ModelingClass(className);
            if (msClass.ViewBasedClass || msClass.ReadOnly)
                throw new AddDataException("The class " + className + " cannot be written");
            var byTable = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
            foreach (IProperty property in msClass.PropertyCollection)
            {
                object value;
                if (!values.TryGetValue(property.Name, out value))
                    continue;
                Dictionary<string, object> row;
                if (!byTable.TryGetValue(property.FdoClassName, out row))
                    byTable.Add(property.FdoClassName, row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                row[property.FdoPropertyName] = value;
            }
            string[] join = msClass.LogicalJoin;
            if (join == null)
            {
                InsertRow(TableOf(className), byTable.Values.FirstOrDefault() ?? new Dictionary<string, object>());
                InsertedFeatureCount++;
                return;
            }
            Dictionary<string, object> second, first;
            if (!byTable.TryGetValue(join[2], out second))
                second = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (!byTable.TryGetValue(join[0], out first))
                first = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            long fid = InsertRow(join[2], second);
            object joinValue;
            first[join[1]] = second.TryGetValue(join[3], out joinValue) && joinValue != null ? joinValue : fid;
            InsertRow(join[0], first);
            InsertedFeatureCount++;
        }
    }
}
