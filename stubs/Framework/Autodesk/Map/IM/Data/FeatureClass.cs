// Stand-in for the framework's feature class: a named table of features of one connection (FID and GEOM as WKT text), described by its row of the TB_DICTIONARY meta table (with its kind and topic); its edits raise the class's events and rules, and the connection's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Events;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClass
    {
        public FeatureClass(TBConnection connection, string name)
        {
            Connection = connection;
            Name = name;
            Caption = name;
        }

        /// <summary>A class of the dictionary: ID, NAME, F_CLASS_TYPE, and optional CAPTION (the name when missing), DIMENSION (2 when missing), JOB_ENABLED (0/1), JOB_BUFFER and TOPIC_NAME with TOPIC_CAPTION.</summary>
        internal FeatureClass(TBConnection connection, IDictionary<string, object> row)
            : this(connection, Convert.ToString(row["NAME"], CultureInfo.InvariantCulture))
        {
            object value;
            ID = Convert.ToInt64(row["ID"], CultureInfo.InvariantCulture);
            Type = GetFeatureClassType(Convert.ToString(row["F_CLASS_TYPE"], CultureInfo.InvariantCulture));
            if (row.TryGetValue("CAPTION", out value) && value != null)
                Caption = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (row.TryGetValue("DIMENSION", out value) && value != null)
                Dimensions = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            IsJobEnabled = row.TryGetValue("JOB_ENABLED", out value) && value != null && Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (row.TryGetValue("JOB_BUFFER", out value) && value != null)
                JobBuffer = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (row.TryGetValue("TOPIC_NAME", out value) && value != null)
            {
                object caption;
                row.TryGetValue("TOPIC_CAPTION", out caption);
                ParentTopic = new Topic(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(caption ?? value, CultureInfo.InvariantCulture));
            }
        }

        public TBConnection Connection { get; }

        public string Name { get; }

        public long ID { get; }

        /// <summary>The extent of the class's features; NaN while it has none (or no table, or no geometry).</summary>
        public double MinX => Extent?.MinX ?? double.NaN;

        public double MinY => Extent?.MinY ?? double.NaN;

        public double MaxX => Extent?.MaxX ?? double.NaN;

        public double MaxY => Extent?.MaxY ?? double.NaN;

        private Graphic.BoundingCube Extent
        {
            get
            {
                if (IsAttributeTable || TableDoesNotExist)
                    return null;
                Graphic.BoundingCube extent = null;
                foreach (Graphic.Geometry geometry in Rows(Name, "GEOM IS NOT NULL").Select(r => ToFeature(r).Geometry))
                {
                    if (extent == null)
                        extent = geometry.Bounds;
                    else
                        extent.UpdateBounds(geometry.Bounds);
                }
                return extent;
            }
        }

        /// <summary>The name shown to users.</summary>
        public string Caption { get; }

        public FeatureClassType Type { get; set; }

        /// <summary>The topic the class is grouped under, or null.</summary>
        public Topic ParentTopic { get; }

        /// <summary>The columns of the class's table.</summary>
        public Attributes Attributes
        {
            get { return new DBTable(Connection, Name).Attributes; }
        }

        /// <summary>The label definitions of a label class.</summary>
        public IList<LabelDef> LabelDefinitions { get; } = new List<LabelDef>();

        /// <summary>Whether the geometries have two or three dimensions.</summary>
        public int Dimensions { get; } = 2;

        /// <summary>Whether the class's features are edited in jobs, each job within its perimeter.</summary>
        public bool IsJobEnabled { get; }

        /// <summary>Whether the class's table cannot be written (a missing table cannot either).</summary>
        public bool ReadOnly => !new DBTable(Connection, Name).IsDatabaseOperationAllowed(new[] { PrivilegeType.PRIVILEGES_UPDATE }, out _);

        /// <summary>Whether the database lacks the class's table.</summary>
        public bool TableDoesNotExist => !new DBTable(Connection, Name).Exists();

        /// <summary>Whether features may be changed now: always for a class outside jobs, else while a job that is not final is selected.</summary>
        public bool ModifiableInSelectedJob => !IsJobEnabled || (Connection.Jobs.Selected != null && !Connection.Jobs.Selected.IsInFinalState);

        /// <summary>Whether the class is a table of attributes without geometry.</summary>
        public bool IsAttributeTable => Type == FeatureClassType.Attribute;

        /// <summary>How far around a job's perimeter the job's features may lie.</summary>
        public double JobBuffer { get; }

        /// <summary>The kind of job perimeter the class's features are bounded by.</summary>
        public PerimeterType PerimeterFeatureClass { get; } = PerimeterType.MainPerimeter;

        /// <summary>Whether the database allows the operations on the class's table (see <see cref="DBTable.IsDatabaseOperationAllowed"/>).</summary>
        public bool IsDatabaseOperationAllowed(PrivilegeType[] privileges, out string operation)
        {
            return new DBTable(Connection, Name).IsDatabaseOperationAllowed(privileges, out operation);
        }

        /// <summary>Whether the class's features lie in a table of the database (not in a view).</summary>
        public bool IsTable
        {
            get
            {
                DAL.Schema.ITable table;
                return Connection.GetSchemaInfo().TryGetTable(Name, out table) && !table.IsView;
            }
        }

        /// <summary>Whether the class is a part of a compound class.</summary>
        public bool IsCompoundChildFeatureClass { get; set; }

        /// <summary>The tolerance the class's geometries are compared and cleaned up with: the connection's.</summary>
        public double SDOTolerance => Connection.DefaultSpatialTolerance;

        /// <summary>The number of dimensions of the class's geometries.</summary>
        public int SDODimensions => Dimensions;

        /// <summary>The features whose events are not raised now.</summary>
        public EventSuppression SuppressEvents { get; } = new EventSuppression();

        public event EventHandler<FeatureEventArgs> Inserted;
        public event EventHandler<FeatureCancelEventArgs> Updating;
        public event EventHandler<FeatureEventArgs> UpdatingCanceled;
        public event EventHandler<FidCancelEventArgs> Deleting;
        public event EventHandler<FidEventArgs> DeletingCanceled;

        /// <summary>The feature rules of the class, run for each feature of an edit before and after it.</summary>
        public event EventHandler<FeatureCancelEventArgs> FRuleBeforeInsert;
        public event EventHandler<FidCancelEventArgs> FRuleBeforeDelete;
        public event EventHandler<FeatureEventArgs> FRuleAfterInsert;
        public event EventHandler<FeatureEventArgs> FRuleAfterUpdate;

        public void OnInserting(FeatureCancelEventArgs e) { }
        public void OnInserted(FeatureEventArgs e) => Inserted?.Invoke(this, e);
        public void OnInsertingCanceled(FeatureEventArgs e) { }
        public void OnUpdating(FeatureCancelEventArgs e) => Updating?.Invoke(this, e);
        public void OnUpdated(FeatureEventArgs e) { }
        public void OnUpdatingCanceled(FeatureEventArgs e) => UpdatingCanceled?.Invoke(this, e);
        public void OnDeleting(FidCancelEventArgs e) => Deleting?.Invoke(this, e);
        public void OnDeleted(FidEventArgs e) { }
        public void OnDeletingCanceled(FidEventArgs e) => DeletingCanceled?.Invoke(this, e);

        public void OnFRuleBeforeInsert(FeatureCancelEventArgs[] e) => Array.ForEach(e, a => FRuleBeforeInsert?.Invoke(this, a));
        public void OnFRuleBeforeUpdate(FeatureCancelEventArgs[] e) { }
        public void OnFRuleBeforeDelete(FidCancelEventArgs[] e) => Array.ForEach(e, a => FRuleBeforeDelete?.Invoke(this, a));
        public void OnFRuleAfterInsert(FeatureEventArgs[] e) => Array.ForEach(e, a => FRuleAfterInsert?.Invoke(this, a));
        public void OnFRuleAfterUpdate(FeatureEventArgs[] e) => Array.ForEach(e, a => FRuleAfterUpdate?.Invoke(this, a));
        public void OnFRuleAfterDelete(FidEventArgs[] e) { }

        /// <summary>
        /// Writes the feature's values and geometry to its row. Unless its events are suppressed, Updating comes first (a
        /// cancel ends the write with UpdatingCanceled); the connection tells of the change in any case.
        /// </summary>
        public void UpdateFeature(ref Feature feature, bool fireEvents, bool checkLocks)
        {
            bool raise = fireEvents && !SuppressEvents.IsSuppressed(feature.FID);
            if (raise)
            {
                var before = new FeatureCancelEventArgs(feature, false, false, false);
                OnUpdating(before);
                if (before.Cancel)
                {
                    OnUpdatingCanceled(new FeatureEventArgs(feature, before.DataDictionary, false, false));
                    return;
                }
            }
            var columns = new List<string>();
            var values = new List<object>();
            foreach (Attribute attribute in feature.Attributes.Where(a => a.Type != DataType.Geometry && !string.Equals(a.Name, "FID", StringComparison.OrdinalIgnoreCase)))
            {
                columns.Add(attribute.Name);
                values.Add(attribute.IsDBNull ? null : attribute.Value);
            }
            if (Attributes.Contains("GEOM"))
            {
                columns.Add("GEOM");
                values.Add(feature.Geometry == null ? null : Condition.ToNts(feature.Geometry).AsText());
            }
            values.Add(feature.FID);
            if (columns.Count > 0)
                Connection.QueryRows("UPDATE " + Name + " SET " + string.Join(", ", columns.Select((c, i) => c + " = @P" + (i + 1)))
                    + " WHERE FID = @P" + values.Count, values.ToArray());
            if (raise)
                OnUpdated(new FeatureEventArgs(feature));
            Connection.OnFeatureUpdated(new FeatureEventArgs(feature));
        }

        /// <summary>Deletes the feature's row, with the events of <see cref="DeleteFeatures"/>.</summary>
        public void DeleteFeature(long fid)
        {
            DeleteFeatures(new[] { fid });
        }

        /// <summary>
        /// Deletes the rows of the ids. Unless a feature's events are suppressed, Deleting comes first (a cancel keeps the
        /// row and raises DeletingCanceled); the connection tells of each delete.
        /// </summary>
        public void DeleteFeatures(ICollection<long> fids)
        {
            foreach (long fid in fids.ToList())
            {
                bool raise = !SuppressEvents.IsSuppressed(fid);
                if (raise)
                {
                    var before = new FidCancelEventArgs(this, fid, false);
                    OnDeleting(before);
                    if (before.Cancel)
                    {
                        OnDeletingCanceled(new FidEventArgs(this, fid, before.DataDictionary));
                        continue;
                    }
                }
                Connection.QueryRows("DELETE FROM " + Name + " WHERE FID = @P1", fid);
                if (raise)
                    OnDeleted(new FidEventArgs(this, fid, null));
                Connection.OnFeatureDeleted(new FidEventArgs(this, fid, null));
            }
        }

        /// <summary>The job locks kept in TB_JOB_LOCK (JOB_ID, F_CLASS_ID, FID): whether a job other than the given one holds any of the features, with each locked id and its job.</summary>
        public bool CheckFeaturesLocked(long jobId, long[] fids, out IDictionary<long, long> jobIdFidMapping)
        {
            jobIdFidMapping = new Dictionary<long, long>();
            if (fids.Length == 0 || !new DBTable(Connection, JobLockTable).Exists())
                return false;
            foreach (Dictionary<string, object> row in Connection.QueryRows("SELECT FID, JOB_ID FROM " + JobLockTable + " WHERE F_CLASS_ID = @P1 AND JOB_ID <> @P2 AND FID IN ("
                + string.Join(", ", fids.Select(f => f.ToString(CultureInfo.InvariantCulture))) + ")", ID, jobId))
                jobIdFidMapping[Convert.ToInt64(row["FID"], CultureInfo.InvariantCulture)] = Convert.ToInt64(row["JOB_ID"], CultureInfo.InvariantCulture);
            return jobIdFidMapping.Count > 0;
        }

        internal const string JobLockTable = "TB_JOB_LOCK";

        /// <summary>The kind named by the text (any case); Attribute when the text names none.</summary>
        public static FeatureClassType GetFeatureClassType(string featureClassType)
        {
            FeatureClassType type;
            return Enum.TryParse(featureClassType, true, out type) ? type : FeatureClassType.Attribute;
        }

        /// <summary>The features whose rows meet the condition.</summary>
        public FeatureList GetFeatures(Condition condition)
        {
            return GetFeatures(null, condition);
        }

        /// <summary>The features whose rows meet the condition together with some row of each joined table; each feature once.</summary>
        public FeatureList GetFeatures(QTable table, QTable[] joins, Condition condition)
        {
            return Select(table, joins, null, condition);
        }

        /// <summary>The features whose rows meet the SQL filter (none when empty) and the condition.</summary>
        internal FeatureList GetFeatures(string filter, Condition condition)
        {
            return Select(null, new QTable[0], filter, condition);
        }

        private FeatureList Select(QTable table, QTable[] joins, string filter, Condition condition)
        {
            List<List<Dictionary<string, object>>> joinedRows = joins.Select(j => Rows(j.Name, null)).ToList();
            var chosen = new Dictionary<QTable, Dictionary<string, object>>();
            var features = new FeatureList();
            foreach (Dictionary<string, object> row in Rows(Name, filter))
            {
                Func<QField, object> value = field => (field.Table == null || field.Table == table ? row : chosen[field.Table])[field.Name];
                if (Matches(0, joins, joinedRows, chosen, () => condition.Matches(value)))
                    features.Add(ToFeature(row));
            }
            return features;
        }

        /// <summary>The feature of the row, with the row's values (unmodified).</summary>
        private Feature ToFeature(Dictionary<string, object> row)
        {
            object geometry;
            row.TryGetValue("GEOM", out geometry);
            var feature = new Feature(this, Convert.ToInt64(row["FID"], CultureInfo.InvariantCulture),
                geometry == null ? null : Geometry.FromWkt(Convert.ToString(geometry, CultureInfo.InvariantCulture)));
            foreach (Attribute attribute in feature.Attributes.Where(a => a.Type != DataType.Geometry))
            {
                object column;
                row.TryGetValue(attribute.Name, out column);
                attribute.Value = column;
                attribute.Modified = false;
            }
            return feature;
        }

        /// <summary>As <see cref="GetFeature(long)"/>; features are plain objects here, read-only or cached or not.</summary>
        public Feature GetFeature(long fid, bool readOnly, bool useCache) => GetFeature(fid);

        /// <summary>The number of the class's features.</summary>
        public long GetFeatureCount()
        {
            return Convert.ToInt64(Connection.QueryRows("SELECT COUNT(*) AS N FROM " + Name)[0]["N"], CultureInfo.InvariantCulture);
        }

        /// <summary>The text users know the feature by; the id itself when it has no row.</summary>
        public string GetStringForUser(long fid)
        {
            Feature feature = GetFeature(fid);
            return feature == null ? fid.ToString(CultureInfo.InvariantCulture) : feature.GetStringForUser();
        }

        /// <summary>
        /// The features the feature is related to by the connection's relations: its parents (through the columns of
        /// relations where this class is the child) and its children (rows of child tables pointing to it).
        /// </summary>
        public FeatureList GetRelatedFeatures(Feature feature)
        {
            var related = new FeatureList();
            foreach (Relation relation in Connection.Relations)
            {
                if (string.Equals(relation.ChildTableName, Name, StringComparison.OrdinalIgnoreCase))
                {
                    FeatureClass parent = Connection.FeatureClasses[relation.ParentTableName];
                    object parentId = Connection.QueryRows("SELECT " + relation.ChildColumnName + " AS P FROM " + Name + " WHERE FID = @P1", feature.FID)
                        .Select(r => r["P"]).FirstOrDefault();
                    if (parent != null && parentId != null && parentId != DBNull.Value)
                        related.AddRange(Connection.QueryRows("SELECT FID FROM " + parent.Name + " WHERE " + relation.ParentColumnName + " = @P1", parentId)
                            .Select(r => parent.GetFeature(Convert.ToInt64(r["FID"], CultureInfo.InvariantCulture))));
                }
                if (string.Equals(relation.ParentTableName, Name, StringComparison.OrdinalIgnoreCase))
                {
                    FeatureClass child = Connection.FeatureClasses[relation.ChildTableName];
                    if (child != null)
                        related.AddRange(Connection.QueryRows("SELECT FID FROM " + child.Name + " WHERE " + relation.ChildColumnName + " = @P1", feature.FID)
                            .Select(r => child.GetFeature(Convert.ToInt64(r["FID"], CultureInfo.InvariantCulture))));
                }
            }
            related.RemoveAll(f => f == null);
            return related;
        }

        /// <summary>The feature of the id, or null when the class's table has no row of it.</summary>
        public Feature GetFeature(long fid)
        {
            return Connection.QueryRows("SELECT * FROM " + Name + " WHERE FID = @P1", fid).Select(ToFeature).FirstOrDefault();
        }

        /// <summary>The features of those ids that have a row, in the ids' order; features are plain objects here, read-only or not.</summary>
        public FeatureList GetFeatures(bool readOnly, IEnumerable<long> fids)
        {
            var features = new FeatureList();
            features.AddRange(fids.Select(GetFeature).Where(f => f != null));
            return features;
        }

        /// <summary>Tries the rows of the joined tables from <paramref name="index"/> on, one combination after the other, until the test passes.</summary>
        private static bool Matches(int index, QTable[] joins, List<List<Dictionary<string, object>>> joinedRows, Dictionary<QTable, Dictionary<string, object>> chosen, Func<bool> test)
        {
            if (index == joins.Length)
                return test();
            foreach (Dictionary<string, object> row in joinedRows[index])
            {
                chosen[joins[index]] = row;
                if (Matches(index + 1, joins, joinedRows, chosen, test))
                    return true;
            }
            return false;
        }

        private List<Dictionary<string, object>> Rows(string tableName, string filter)
        {
            return Connection.QueryRows("SELECT * FROM " + tableName + (string.IsNullOrEmpty(filter) ? "" : " WHERE " + filter));
        }
    }
}
