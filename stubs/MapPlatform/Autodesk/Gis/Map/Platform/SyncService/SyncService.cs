// Stand-in for the map platform's sync service (the exchange engine is not here): copies the mapped classes' rows from the
// source database to the target one, keeps what it copied as the base (table SYNC_BASE of the target), compares the target's
// and the source's rows with that base to list the modified features, and writes the target's changes back to the source.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Gis.Map.Platform.DataExchange;
using Mono.Data.Sqlite;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    public class SyncService : IDisposable
    {
        private const string BaseTable = "SYNC_BASE";

        /// <summary>What an extract copies; null for a service that only compares and writes back.</summary>
        public MappingConfiguration ExchangeConfiguration { get; set; }

        public SyncProvider SourceProvider { get; set; }

        public SyncProvider TargetProvider { get; set; }

        /// <summary>A progress event is raised at each class and after every this many features.</summary>
        public int ProgressFrequency { get; set; } = 1;

        public event ProgressEventHandler ProgressEvent;

        /// <summary>Copies the mapped classes' features (those the spatial filter lets through) to the target, replacing its rows of them; the number copied.</summary>
        public int Extract() => Copy();

        /// <summary>Copies the mapped classes' features anew, as <see cref="Extract"/> does.</summary>
        public int Refresh() => Copy();

        /// <summary>The features changed on the target side since they were copied, with their conflicts against changes of the source side.</summary>
        public ISyncFeatureReader ModifiedFeatures => new SyncFeatureReader(Changes());

        /// <summary>Writes the target's changes (all but those discarded) to the source and makes them the new base; the number written.</summary>
        public int Synchronize()
        {
            int written = 0;
            IList<SyncFeatureChange> changes = Changes();
            using (SqliteConnection source = SourceProvider.Open())
            using (SqliteConnection target = TargetProvider.Open())
            using (SqliteTransaction sourceTransaction = source.BeginTransaction())
            using (SqliteTransaction targetTransaction = target.BeginTransaction())
            {
                foreach (SyncFeatureChange change in changes.Where(c => c.MergeState != MergeStateType.Discard && c.MergeState != MergeStateType.OverrideDiscard))
                {
                    string[] columns = CommonColumns(source, target, change.ClassName);
                    Execute(source, "DELETE FROM " + change.ClassName + " WHERE FID = @p0", change.Fid);
                    Execute(target, "DELETE FROM " + BaseTable + " WHERE CLASS_NAME = @p0 AND FID = @p1", change.ClassName, change.Fid);
                    if (change.TargetEdit != EditStateType.Deleted)
                    {
                        object[] row = Row(target, change.ClassName, columns, change.Fid);
                        Insert(source, change.ClassName, columns, row);
                        Execute(target, "INSERT INTO " + BaseTable + " (CLASS_NAME, FID, ROW_VALUE) VALUES (@p0, @p1, @p2)", change.ClassName, change.Fid, Value(row));
                    }
                    written++;
                }
                sourceTransaction.Commit();
                targetTransaction.Commit();
            }
            return written;
        }

        public void Dispose()
        {
        }

        private int Copy()
        {
            int copied = 0;
            using (SqliteConnection source = SourceProvider.Open())
            using (SqliteConnection target = TargetProvider.Open())
            using (SqliteTransaction transaction = target.BeginTransaction())
            {
                EnsureBase(target);
                foreach (MappingSchema schema in ExchangeConfiguration?.MappingSchemas ?? new List<MappingSchema>())
                {
                    double[] filter = schema.SpatialFilterGeometry == null ? null : Envelope(schema.SpatialFilterGeometry);
                    foreach (MappingClass mapping in schema.MappingClasses)
                    {
                        if (Report(mapping.SourceClassName))
                            return Commit(transaction, copied);
                        string[] columns = CommonColumns(source, target, mapping.SourceClassName, mapping.TargetClassName);
                        Execute(target, "DELETE FROM " + mapping.TargetClassName);
                        Execute(target, "DELETE FROM " + BaseTable + " WHERE CLASS_NAME = @p0", mapping.TargetClassName);
                        foreach (object[] row in Rows(source, mapping.SourceClassName, columns))
                        {
                            if (filter != null && !Intersects(filter, row, columns))
                                continue;
                            Insert(target, mapping.TargetClassName, columns, row);
                            Execute(target, "INSERT INTO " + BaseTable + " (CLASS_NAME, FID, ROW_VALUE) VALUES (@p0, @p1, @p2)",
                                mapping.TargetClassName, Fid(row, columns), Value(row));
                            copied++;
                            if (copied % Math.Max(1, ProgressFrequency) == 0 && Report(mapping.SourceClassName))
                                return Commit(transaction, copied);
                        }
                    }
                }
                return Commit(transaction, copied);
            }
        }

        private static int Commit(SqliteTransaction transaction, int copied)
        {
            transaction.Commit();
            return copied;
        }

        /// <summary>Raises the progress event; true when a handler stopped the exchange.</summary>
        private bool Report(string className)
        {
            var args = new ProgressEventArgs(className);
            ProgressEvent?.Invoke(args);
            return args.Status != ProgressStatus.Continue;
        }

        private IList<SyncFeatureChange> Changes()
        {
            var changes = new List<SyncFeatureChange>();
            using (SqliteConnection source = SourceProvider.Open())
            using (SqliteConnection target = TargetProvider.Open())
            {
                EnsureBase(target);
                foreach (string className in ReadColumn(target, "SELECT DISTINCT CLASS_NAME FROM " + BaseTable + " ORDER BY CLASS_NAME"))
                {
                    string[] columns = CommonColumns(source, target, className);
                    Dictionary<long, string> baseRows = Query(target, "SELECT FID, ROW_VALUE FROM " + BaseTable + " WHERE CLASS_NAME = @p0", className)
                        .ToDictionary(r => Convert.ToInt64(r[0], CultureInfo.InvariantCulture), r => (string)r[1]);
                    Dictionary<long, string> targetRows = Rows(target, className, columns).ToDictionary(r => Fid(r, columns), Value);
                    Dictionary<long, string> sourceRows = Rows(source, className, columns).ToDictionary(r => Fid(r, columns), Value);
                    foreach (long fid in targetRows.Keys.Union(baseRows.Keys).OrderBy(f => f))
                    {
                        string before, now, theirs;
                        baseRows.TryGetValue(fid, out before);
                        targetRows.TryGetValue(fid, out now);
                        if (before == now)
                            continue;
                        EditStateType edit = before == null ? EditStateType.New : now == null ? EditStateType.Deleted : EditStateType.Modified;
                        ConflictType conflict = ConflictType.None;
                        if (before != null)
                        {
                            if (!sourceRows.TryGetValue(fid, out theirs))
                                conflict = ConflictType.Deleted;
                            else if (theirs != before)
                                conflict = ConflictType.Modified;
                        }
                        changes.Add(new SyncFeatureChange
                        {
                            ClassName = className,
                            Fid = fid,
                            TargetEdit = edit,
                            Conflict = conflict,
                            EditState = conflict == ConflictType.None ? edit : EditStateType.Conflict,
                            MergeState = MergeStateType.None,
                        });
                    }
                }
            }
            return changes;
        }

        private static void EnsureBase(SqliteConnection target)
        {
            Execute(target, "CREATE TABLE IF NOT EXISTS " + BaseTable + " (CLASS_NAME TEXT, FID INTEGER, ROW_VALUE TEXT, PRIMARY KEY (CLASS_NAME, FID))");
        }

        /// <summary>The columns both tables have, FID first.</summary>
        private static string[] CommonColumns(SqliteConnection source, SqliteConnection target, string sourceClass, string targetClass = null)
        {
            List<string> targetColumns = ReadColumn(target, "SELECT name FROM pragma_table_info(@p0)", targetClass ?? sourceClass);
            List<string> sourceColumns = ReadColumn(source, "SELECT name FROM pragma_table_info(@p0)", sourceClass);
            if (!targetColumns.Contains("FID", StringComparer.OrdinalIgnoreCase))
                throw new OSGeo.FDO.Common.Exception("The class " + (targetClass ?? sourceClass) + " has no FID in the target database.");
            return targetColumns.Where(c => sourceColumns.Contains(c, StringComparer.OrdinalIgnoreCase))
                .OrderBy(c => string.Equals(c, "FID", StringComparison.OrdinalIgnoreCase) ? 0 : 1).ToArray();
        }

        private static long Fid(object[] row, string[] columns) => Convert.ToInt64(row[0], CultureInfo.InvariantCulture);

        /// <summary>The row's values as one text, to compare rows by.</summary>
        private static string Value(object[] row)
        {
            return string.Join("\u001f", row.Select(v => v == null || v is DBNull ? "\u0000"
                : v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        private static IEnumerable<object[]> Rows(SqliteConnection connection, string className, string[] columns)
        {
            return Query(connection, "SELECT " + string.Join(", ", columns) + " FROM " + className + " ORDER BY FID");
        }

        private static object[] Row(SqliteConnection connection, string className, string[] columns, long fid)
        {
            return Query(connection, "SELECT " + string.Join(", ", columns) + " FROM " + className + " WHERE FID = @p0", fid).Single();
        }

        private static void Insert(SqliteConnection connection, string className, string[] columns, object[] row)
        {
            Execute(connection, "INSERT INTO " + className + " (" + string.Join(", ", columns) + ") VALUES ("
                + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", row);
        }

        /// <summary>Whether the row's geometry (WKT in its GEOM column) has an envelope meeting the filter's; a row without a readable geometry passes.</summary>
        private static bool Intersects(double[] filter, object[] row, string[] columns)
        {
            int geometry = Array.FindIndex(columns, c => string.Equals(c, "GEOM", StringComparison.OrdinalIgnoreCase));
            double[] envelope = geometry < 0 ? null : Envelope(row[geometry] as string);
            return envelope == null || envelope[0] <= filter[2] && filter[0] <= envelope[2] && envelope[1] <= filter[3] && filter[1] <= envelope[3];
        }

        /// <summary>The envelope (min x, min y, max x, max y) of a WKT geometry's coordinates; null when it has none.</summary>
        private static double[] Envelope(string wkt)
        {
            if (string.IsNullOrEmpty(wkt))
                return null;
            MatchCollection pairs = Regex.Matches(wkt, @"(-?[\d.]+(?:[eE][-+]?\d+)?)\s+(-?[\d.]+(?:[eE][-+]?\d+)?)");
            if (pairs.Count == 0)
                return null;
            double[] xs = pairs.Cast<Match>().Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            double[] ys = pairs.Cast<Match>().Select(m => double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)).ToArray();
            return new[] { xs.Min(), ys.Min(), xs.Max(), ys.Max() };
        }

        private static List<string> ReadColumn(SqliteConnection connection, string sql, params object[] values)
        {
            return Query(connection, sql, values).Select(r => Convert.ToString(r[0], CultureInfo.InvariantCulture)).ToList();
        }

        private static List<object[]> Query(SqliteConnection connection, string sql, params object[] values)
        {
            var rows = new List<object[]>();
            using (SqliteCommand command = Command(connection, sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static void Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = Command(connection, sql, values))
                command.ExecuteNonQuery();
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return command;
        }
    }
}
