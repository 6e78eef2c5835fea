// Stand-in for the framework's document connection: the data-layer connection of one document's database, with its unit settings, its feature classes and the meta tables it reads on opening.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data
{
    public class TBConnection : Connection
    {
        /// <summary>The meta table that configures the position finder's searches, one row per entry.</summary>
        internal const string PositionFinderTable = "TB_POSITION_FINDER";

        private readonly List<PositionFinderEntry> positionFinder = new List<PositionFinderEntry>();

        /// <summary>The document's unit settings; a new document starts in meters, gon and the survey pressure unit.</summary>
        private readonly Dictionary<MeasuringUnitType, MeasuringUnit> units = new Dictionary<MeasuringUnitType, MeasuringUnit>
        {
            { MeasuringUnitType.Length, MeasuringUnit.Meter },
            { MeasuringUnitType.Angle, MeasuringUnit.Gon },
            { MeasuringUnitType.Pressure, MeasuringUnit.MeiosPascal },
        };

        public TBConnection(Provider.ConnectionIdentifier identifier)
            : base(identifier)
        {
            FeatureClasses = new FeatureClasses(this);
            Jobs = new Jobs3.Jobs(this);
            Variables = new Variables(this);
            LocationDefs = new LocationDefs(this);
        }

        /// <summary>The document's coordinate system; null when none is set.</summary>
        public CoordinateSystem.API.ICsDescription DefaultCoordinateSystem { get; set; }

        /// <summary>The document's viewports (named areas), held in memory.</summary>
        public Doc.Viewports Viewports { get; } = new Doc.Viewports();

        /// <summary>The document's tree explorer: its groups of classes.</summary>
        public Explorer.TreeExplorer TreeExplorer { get; } = new Explorer.TreeExplorer();

        /// <summary>A connection opened through a system connection (a login), read-only or not.</summary>
        public TBConnection(Provider.ConnectionIdentifier identifier, bool readOnly, Sys.SysConnection sysConnection)
            : this(identifier)
        {
            ReadOnly = readOnly;
            SysConnection = sysConnection;
        }

        public bool ReadOnly { get; }

        /// <summary>The system connection the connection was opened through, or null.</summary>
        public Sys.SysConnection SysConnection { get; }

        /// <summary>The document's variables.</summary>
        public Variables Variables { get; }

        /// <summary>The document's feature templates.</summary>
        public Doc.Templates.TemplateCollection Templates { get; } = new Doc.Templates.TemplateCollection();

        /// <summary>The document's label definitions.</summary>
        public LabelDefCollection LabelDefs { get; } = new LabelDefCollection();

        /// <summary>The data model modules installed in the document.</summary>
        public VersionCollection Versions { get; } = new VersionCollection();

        /// <summary>The codes of the installed data model modules.</summary>
        public DataModelCodeCollection DataModelCodes => new DataModelCodeCollection(Versions);

        /// <summary>The document's location definitions.</summary>
        public LocationDefs LocationDefs { get; }

        /// <summary>Raised when another location definition is selected.</summary>
        public event EventHandler<Events.LocationEventArgs> LocationSelected;

        internal void OnLocationSelected(Doc.LocationDef location)
        {
            LocationSelected?.Invoke(this, new Events.LocationEventArgs(location));
        }

        /// <summary>The feature classes the database's dictionary describes.</summary>
        public FeatureClasses FeatureClasses { get; }

        /// <summary>The database's jobs.</summary>
        public Jobs3.Jobs Jobs { get; }

        /// <summary>The states a job of the database can be in: open and final.</summary>
        public IList<Jobs3.JobState> JobStates { get; } = new[] { Jobs3.JobState.Open, Jobs3.JobState.Final };

        /// <summary>Raised when another job is selected.</summary>
        public event EventHandler<Events.JobEventArgs> JobSelected;

        public event EventHandler<Events.JobEventArgs> JobAdded;

        public event EventHandler<Events.JobEventArgs> JobDeleted;

        public event EventHandler<Events.JobEventArgs> JobUpdated;

        public event EventHandler<Events.JobStateEventArgs> JobStateChanged;

        internal void OnJobSelected(Jobs3.Job job)
        {
            JobSelected?.Invoke(this, new Events.JobEventArgs(job));
        }

        /// <summary>The tolerance the database's geometries are compared and joined with.</summary>
        public double DefaultSpatialTolerance { get; set; } = 0.0005;

        /// <summary>The schema of the database: its tables' columns.</summary>
        public DAL.Schema.SchemaInfo GetSchemaInfo()
        {
            return new DAL.Schema.SchemaInfo(this);
        }

        /// <summary>The document's topologies, held in memory.</summary>
        public IList<Topology> Topologies { get; } = new List<Topology>();

        /// <summary>The document's relations between tables, held in memory.</summary>
        public RelationCollection Relations => relations ?? (relations = new RelationCollection(this));

        private RelationCollection relations;

        /// <summary>The document's utilities (networks), held in memory.</summary>
        public IList<Utility> Utilities { get; } = new List<Utility>();

        /// <summary>The document's compounds, held in memory.</summary>
        public IList<Compound> Compounds { get; } = new List<Compound>();

        /// <summary>Whether the database keeps jobs (has the job table).</summary>
        public bool SupportsJobs
        {
            get { return new DBTable(this, Jobs3.Jobs.JobTable).Exists(); }
        }

        /// <summary>The name of the document this connection belongs to.</summary>
        public string DocumentName { get; set; }

        /// <summary>Raised when the meta tables have been read, after the database was opened.</summary>
        public event EventHandler MetaTablesLoaded;

        /// <summary>Raised when the meta tables read on opening are dropped, as the database is closed.</summary>
        public event EventHandler MetaTablesCleared;

        public override void Close()
        {
            bool open = IsOpen;
            base.Close();
            if (open)
                MetaTablesCleared?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The position finder's search entries of the database, read when it opens.</summary>
        public IList<PositionFinderEntry> PositionFinder
        {
            get { return positionFinder; }
        }

        internal Forms.Document Document { get; set; }

        public IList<Intersection> Intersections { get; } = new List<Intersection>();

        /// <summary>Whether the document's data is edited in jobs: so it is in a database that keeps jobs.</summary>
        public bool IsJobEnabled
        {
            get { return SupportsJobs; }
        }

        /// <summary>The parameters a feature data connection to the document's database takes.</summary>
        public IDictionary<string, string> FdoConnectionParameters
        {
            get
            {
                var sqlite = Identifier as ConnectionIdentifier.SQLite;
                var oracle = Identifier as ConnectionIdentifier.Oracle;
                var parameters = new Dictionary<string, string>();
                if (sqlite != null)
                {
                    parameters.Add("File", sqlite.FileName);
                    parameters.Add("UseFdoMetadata", "true");
                }
                if (oracle != null)
                {
                    parameters.Add("Username", oracle.UserName);
                    parameters.Add("Password", oracle.Password);
                    parameters.Add("Service", oracle.ServiceName);
                }
                return parameters;
            }
        }

        /// <summary>The open document this connection belongs to, or null.</summary>
        public Forms.Document GetDocument()
        {
            return Document;
        }

        /// <summary>Opens the database and reads its meta tables.</summary>
        public override void Open()
        {
            if (IsOpen) return;
            base.Open();
            positionFinder.Clear();
            if (new DBTable(this, PositionFinderTable).Exists())
            {
                foreach (Dictionary<string, object> values in QueryRows("SELECT * FROM " + PositionFinderTable + " ORDER BY ID"))
                    positionFinder.Add(new PositionFinderEntry(this, values));
            }
            MetaTablesLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs a statement with the values bound to @P1, @P2, ...; a database error becomes an IMException.</summary>
        internal List<object[]> Query(string sql, out string[] columns, params object[] values)
        {
            var rows = new List<object[]>();
            try
            {
                using (IDbCommand command = CreateCommand())
                {
                    command.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        IDbDataParameter parameter = command.CreateParameter();
                        parameter.ParameterName = "@P" + (i + 1);
                        parameter.Value = values[i] ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        columns = new string[reader.FieldCount];
                        for (int i = 0; i < columns.Length; i++)
                            columns[i] = reader.GetName(i);
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                    }
                }
            }
            catch (DbException ex)
            {
                throw new IMException(ex.Message, sql);
            }
            return rows;
        }

        /// <summary>Runs a query as <see cref="Query"/> does; each row maps its column names (any case) to its values, null for NULL.</summary>
        internal List<Dictionary<string, object>> QueryRows(string sql, params object[] values)
        {
            string[] columns;
            return Query(sql, out columns, values).Select(row => Enumerable.Range(0, columns.Length)
                .ToDictionary(i => columns[i], i => row[i] is DBNull ? null : row[i], StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Raised before features of the document are cloned.</summary>
        public event System.EventHandler<Events.FeatureCloneCancelHandledEventArgs> FeatureCloning;

        /// <summary>The topology bursts open on the connection.</summary>
        public IList<ITopologyBurst> TopologyBursts { get; } = new List<ITopologyBurst>();

        /// <summary>Holds the topology updates of the class until the result is disposed.</summary>
        public ITopologyBurst StartTopologyBurst(FeatureClass featureClass)
        {
            return new TopologyBurst(TopologyBursts);
        }

        internal void OnFeatureUpdated(Events.FeatureEventArgs e) => FeatureUpdated?.Invoke(this, e);

        internal void OnFeatureDeleted(Events.FidEventArgs e) => FeatureDeleted?.Invoke(this, e);

        public event System.EventHandler<Events.FeatureEventArgs> FeatureInserted;

        public event System.EventHandler<Events.FeatureEventArgs> FeatureUpdated;

        public event System.EventHandler<Events.FidEventArgs> FeatureDeleted;

        /// <summary>The unit the document uses for a kind of value; a kind without a setting gives no unit (0).</summary>
        public MeasuringUnit GetUnit(MeasuringUnitType type)
        {
            MeasuringUnit unit;
            units.TryGetValue(type, out unit);
            return unit;
        }
    }
}
