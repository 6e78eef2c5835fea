/*
 * Builds one water model as a document connection in a fresh temporary SQLite file, and a matching
 * in-memory SDF feature data connection. It then checks what ModelEnabler writes into the modeling
 * service connection that wraps that feature data. WaterModel supplies the dictionary, relations,
 * compound, utility and topology. WaterFeatureData supplies the FDO classes, optionally leaving
 * some out. ModelingConnectionOf finds the modeling connection for one FDO connection, so a test
 * can inspect its schema or check that it is removed after dispose.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.Gis.Map.Platform.ModelingService;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.ModelEnabling;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Schema;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using FdoConnection = OSGeo.FDO.Connections.IConnection;
using FeatureClass = Autodesk.Map.IM.Data.FeatureClass;
using MsConnection = Autodesk.Gis.Map.Platform.ModelingService.IConnection;

namespace Tests.ModelEnabling
{
    /// <summary>
    /// A water model: owners, pipes with their view, valves in a network compound, and a utility whose pipe structure type is
    /// split into a geometry and an attribute table; its feature data schema shows the same tables.
    /// </summary>
    public class ModelEnablerTests
    {
        /// <summary>
        /// Each row gives a table name and then its columns other than FID, which WaterFeatureData
        /// always adds itself. A GEOM column makes the class spatial. The rows mirror the SQL
        /// tables and view below; WA_PIPE has no row because in the model it exists only as the
        /// dictionary entry the utility splits.
        /// </summary>
        private static readonly string[][] Tables =
        {
            new[] { "OWNER", "NAME" },
            new[] { "PIPE", "OWNER_ID", "GEOM" },
            new[] { "VALVE", "PIPE_ID", "NETWORK_ID", "GEOM" },
            new[] { "NETWORK", "GEOM" },
            new[] { "WA_PIPE_GEOM", "FID_ATTR", "GEOM" },
            new[] { "WA_PIPE_ATTR", "DIAMETER", "OWNER_ID" },
            new[] { "PIPE_VIEW", "NAME", "GEOM" },
        };

        /// <summary>
        /// The TB_DICTIONARY rows declare the six model classes with their types and captions, and
        /// the CREATE statements give each one a table or view; the whole text is run as one
        /// command.
        /// </summary>
        private const string Schema = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'OWNER', 'Attribute', 'Owners'), (2, 'PIPE', 'Line', 'Pipes'), (3, 'VALVE', 'Point', 'Valves'),
  (4, 'NETWORK', 'Compound', 'Networks'), (5, 'WA_PIPE', 'UtilityLine', 'Water pipes'), (6, 'PIPE_VIEW', 'Line', 'Pipes with owners');
CREATE TABLE OWNER (FID INTEGER PRIMARY KEY, NAME TEXT);
CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, OWNER_ID INTEGER, GEOM GEOMETRY);
CREATE TABLE VALVE (FID INTEGER PRIMARY KEY, PIPE_ID INTEGER, NETWORK_ID INTEGER, GEOM GEOMETRY);
CREATE TABLE NETWORK (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE WA_PIPE_GEOM (FID INTEGER PRIMARY KEY, FID_ATTR INTEGER, GEOM GEOMETRY);
CREATE TABLE WA_PIPE_ATTR (FID INTEGER PRIMARY KEY, DIAMETER REAL, OWNER_ID INTEGER);
CREATE VIEW PIPE_VIEW AS SELECT PIPE.FID, OWNER.NAME, PIPE.GEOM FROM PIPE JOIN OWNER ON PIPE.OWNER_ID = OWNER.FID;";

        /// <summary>The model's document connection, open, with its relations, utility, compound and topologies.</summary>
        internal static TBConnection WaterModel()
        {
            // A new GUID file name per call keeps each test's document apart from the others'.
            var connection = new TBConnection(new SQLite { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite") }) { DocumentName = "Water" };
            connection.Open();
            // The tables and dictionary rows are created here, before Class looks names up below.
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = Schema;
                command.ExecuteNonQuery();
            }
            FeatureClass Class(string name) => connection.FeatureClasses[name];
            // The arguments are id, parent table, key, child table, foreign key and a type letter.
            // The test expects this relation as PIPE's only relationship, named "PIPE-OWNER-11"
            // (child, parent, id), with a Break delete rule and no cloning.
            connection.Relations.Add(new Relation(11, "OWNER", "FID", "PIPE", "OWNER_ID", "L"));
            connection.Relations.Add(new Relation(12, "PIPE", "FID", "VALVE", "PIPE_ID", "D"));
            connection.Relations.Add(new Relation(13, "NETWORK", "FID", "VALVE", "NETWORK_ID", "C"));
            connection.Relations.Add(new Relation(14, "OWNER", "FID", "WA_PIPE_ATTR", "OWNER_ID", "N"));
            // Makes NETWORK a compound over VALVE; the test expects relation 13 between them to
            // get a Prevent delete rule and CloneThrough.
            connection.Compounds.Add(new Compound(Class("NETWORK"), Class("VALVE")));
            var utility = new Utility();
            // The geometry table has no dictionary row, so it is built directly and typed
            // UtilityLine. It is then paired with the attribute table under WA_PIPE, and the test
            // expects the two to appear as the single logical class WA_PIPE_ATTR.
            var geometry = new FeatureClass(connection, "WA_PIPE_GEOM") { Type = FeatureClassType.UtilityLine };
            utility.Dictionary.Add(Class("WA_PIPE"), new UtilityEntity(geometry, new FeatureClass(connection, "WA_PIPE_ATTR")));
            connection.Utilities.Add(utility);
            // PIPE as a support class is expected to disallow cloning. VALVE, named by ID in a
            // station reference definition, is expected to be a logical topology class.
            var topology = new Topology("Pipes");
            topology.SupportFeatureClasses.Add(Class("PIPE"));
            topology.TopologyDefs.Add(new TopologyDef(TopologyDef.DefTypeEnum.StationReference, Class("VALVE").ID));
            connection.Topologies.Add(topology);
            return connection;
        }

        /// <summary>A feature data connection whose schema "Water" has a class per table (FID the identity, GEOM the geometry), but those left out.</summary>
        internal static FdoConnection WaterFeatureData(params string[] leftOut)
        {
            // The GUID in the memory name gives each call its own SDF store.
            FdoConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SDF.4.2");
            connection.ConnectionString = "Memory=" + Guid.NewGuid();
            connection.Open();
            var schema = new FeatureSchema("Water", null);
            // Tables named in leftOut get no class at all. For example, leaving out "VALVE"
            // applies six classes instead of seven, which the last test relies on.
            foreach (string[] table in Tables.Where(t => !leftOut.Contains(t[0])))
            {
                // Only rows with GEOM become FDO feature classes; OWNER and WA_PIPE_ATTR become
                // plain non-spatial classes.
                ClassDefinition definition = table.Contains("GEOM") ? (ClassDefinition)new OSGeo.FDO.Schema.FeatureClass(table[0], null) : new Class(table[0], null);
                // FID is an Int64 identity added before the row's own columns.
                var fid = new DataPropertyDefinition("FID", null) { DataType = OSGeo.FDO.Schema.DataType.DataType_Int64 };
                definition.Properties.Add(fid);
                definition.IdentityProperties.Add(fid);
                foreach (string column in table.Skip(1))
                    definition.Properties.Add(column == "GEOM" ? (PropertyDefinition)new GeometricPropertyDefinition(column, null) : new DataPropertyDefinition(column, null));
                schema.Classes.Add(definition);
            }
            // Nothing exists in the store until the schema is applied here.
            var apply = (IApplySchema)connection.CreateCommand(OSGeo.FDO.Commands.CommandType.CommandType_ApplySchema);
            apply.FeatureSchema = schema;
            apply.Execute();
            return connection;
        }

        /// <summary>
        /// Single throws unless exactly one modeling service connection wraps this FDO connection;
        /// the second test finds it right after constructing ModelEnabler.
        /// </summary>
        private static MsConnection ModelingConnectionOf(FdoConnection fdoConnection)
        {
            return ClassFactory.GetModelingServiceInstance().Connections.Single(c => c.InternalFdoConnection == fdoConnection);
        }

        [Fact]
        public void InitializeModelingServiceBuildsTheSchemaFromTablesViewsUtilitiesAndRelations()
        {
            FdoConnection fdoConnection = WaterFeatureData();
            using (var modelEnabler = new ModelEnabler(WaterModel(), fdoConnection))
            {
                modelEnabler.InitializeModelingService();

                Assert.True(modelEnabler.IsInitialized);
                ISchema schema = ModelingConnectionOf(fdoConnection).SchemaCollection[ModelEnabler.IndustryModelSchemaName];
                Assert.Equal("Water", schema.Description);
                IMsClassCollection classes = schema.ClassCollection;
                // There are six classes, not seven: WA_PIPE_GEOM has no class of its own, and the
                // utility's WA_PIPE_ATTR is expected first.
                Assert.Equal(new[] { "WA_PIPE_ATTR", "OWNER", "PIPE", "VALVE", "NETWORK", "PIPE_VIEW" }, Enumerable.Range(0, classes.Count).Select(i => classes[i].Name));
                Assert.Equal("Pipes", classes["PIPE"].Description);

                // The utility's pipe: one logical class over the geometry and attribute tables.
                IMsClass waterPipe = classes["WA_PIPE_ATTR"];
                Assert.True(waterPipe.LogicalClass);
                // The logical class keeps the attribute table's name as a prefix on the original
                // property name.
                Assert.Equal("WA_PIPE_ATTR_DIAMETER", waterPipe.GetOriginalPropertyName("DIAMETER"));
                Assert.Equal("DIAMETER", waterPipe.PropertyCollection.Single(p => p.Name == "DIAMETER").Description);
                Assert.Equal("WA_PIPE_ATTR", schema.UtilityCollection.Single().UtilityClasses.Single().Name);

                // The view over pipes and owners: its one spatial target is its spatial query class.
                IMsClass view = classes["PIPE_VIEW"];
                Assert.True(view.ViewBasedClass);
                // PIPE_VIEW takes GEOM from PIPE and NAME from OWNER, so PIPE is its spatial query
                // class and OWNER its non-spatial one.
                Assert.Same(classes["PIPE"], view.SpatialQueryClass);
                Assert.Equal("OWNER", view.NonSpatialQueryClasses[0].Name);

                // A topology's class takes no clones; a station reference class is a logical topology class.
                Assert.True(classes["PIPE"].CloningDisallowed);
                Assert.False(classes["OWNER"].CloningDisallowed);
                Assert.True(classes["VALVE"].IsLogicalTopologyClass);

                Relationship owner = classes["PIPE"].Relationships.Single();
                Assert.Equal("PIPE-OWNER-11", owner.Name);
                Assert.Equal(DeleteRule.DeleteRule_Break, owner.DeleteRule);
                Assert.Equal(CloneMode.CloneNone, owner.CloneMode);
                Assert.Equal(ExtractBackwardsMode.None, owner.ExtractBackwardsMode);
                // VALVE has two parents, PIPE through relation 12 and NETWORK through relation 13,
                // so each is picked by its parent's name.
                Relationship pipe = classes["VALVE"].Relationships.Single(r => r.ParentClass.Name == "PIPE");
                Assert.Equal(DeleteRule.DeleteRule_Cascade, pipe.DeleteRule);
                Assert.Equal(CloneMode.CloneSame, pipe.CloneMode);
                Assert.Equal(ExtractBackwardsMode.ManyToOne, pipe.ExtractBackwardsMode);
                Relationship network = classes["VALVE"].Relationships.Single(r => r.ParentClass.Name == "NETWORK");
                Assert.Equal(DeleteRule.DeleteRule_Prevent, network.DeleteRule);
                Assert.Equal(CloneMode.CloneThrough, network.CloneMode);
                // Relation 14 names WA_PIPE_ATTR as its child, and it is expected on the logical
                // class.
                Relationship waterPipeOwner = waterPipe.Relationships.Single();
                Assert.Equal("OWNER_ID", waterPipeOwner.ChildPropertyName);
                Assert.Equal(DeleteRule.DeleteRule_Break, waterPipeOwner.DeleteRule);
            }
        }

        [Fact]
        public void InitializingAgainReplacesTheSchemaAndDisposeRemovesTheConnection()
        {
            FdoConnection fdoConnection = WaterFeatureData();
            var modelEnabler = new ModelEnabler(WaterModel(), fdoConnection);
            MsConnection msConnection = ModelingConnectionOf(fdoConnection);

            modelEnabler.InitializeModelingService();
            // Calling initialize a second time must replace the schema rather than add one: the
            // counts stay at one schema with six classes.
            modelEnabler.InitializeModelingService();
            Assert.Equal(1, msConnection.SchemaCollection.Count);
            Assert.Equal(6, msConnection.SchemaCollection[ModelEnabler.IndustryModelSchemaName].ClassCollection.Count);

            modelEnabler.Dispose();
            // A second Dispose must not throw, and after dispose the modeling connection is gone
            // from the service.
            modelEnabler.Dispose();
            Assert.DoesNotContain(msConnection, ClassFactory.GetModelingServiceInstance().Connections);
        }

        [Fact]
        public void AClassMissingInTheFeatureDataFailsNamingIt()
        {
            // VALVE is still in the model but missing from the feature data.
            FdoConnection fdoConnection = WaterFeatureData("VALVE");
            using (var modelEnabler = new ModelEnabler(WaterModel(), fdoConnection))
            {
                var error = Assert.Throws<ModelEnablerInitializationFailedException>(() => modelEnabler.InitializeModelingService());

                Assert.Contains("'VALVE'", error.Message);
                // The FDO error is kept as the inner exception, and a failed initialization leaves
                // no industry model schema behind and IsInitialized false.
                Assert.IsType<OSGeo.FDO.Common.Exception>(error.InnerException);
                Assert.False(modelEnabler.IsInitialized);
                Assert.Null(ModelingConnectionOf(fdoConnection).SchemaCollection.FindItem(ModelEnabler.IndustryModelSchemaName));
            }
        }
    }
}
