// Stand-in for the survey module's table records: one row of a survey table, kept in memory per connection.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public abstract class SurveyDataObject : StateObject
    {
        /// <summary>Per connection: table name -> FID -> column values.</summary>
        private static readonly ConditionalWeakTable<TBConnection, Dictionary<string, SortedDictionary<long, Dictionary<string, object>>>> Databases =
            new ConditionalWeakTable<TBConnection, Dictionary<string, SortedDictionary<long, Dictionary<string, object>>>>();

        private static long lastFid;

        private readonly Dictionary<string, object> values;

        /// <summary>A new row: it gets its FID at once and is stored by Save.</summary>
        protected SurveyDataObject(TBConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            Connection = connection;
            FID = Interlocked.Increment(ref lastFid);
            values = new Dictionary<string, object>();
            New = true;
        }

        /// <summary>Loads the saved row with this FID.</summary>
        protected SurveyDataObject(TBConnection connection, long fid)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            Dictionary<string, object> row;
            lock (Databases)
            {
                if (!Table(connection, GetType()).TryGetValue(fid, out row))
                {
                    throw new ArgumentException(GetType().Name + " " + fid + " does not exist.", "fid");
                }

                values = new Dictionary<string, object>(row);
            }

            Connection = connection;
            FID = fid;
        }

        public long FID { get; private set; }

        /// <summary>The document connection the row belongs to.</summary>
        public TBConnection Connection { get; private set; }

        /// <summary>Writes the row; a row saved again replaces its earlier values.</summary>
        public override void Save()
        {
            lock (Databases)
            {
                Table(Connection, GetType())[FID] = new Dictionary<string, object>(values);
            }

            New = false;
            Changed = false;
        }

        /// <summary>Goes back to the stored values; a row never stored loses all its values.</summary>
        public override void Reset()
        {
            Dictionary<string, object> row;
            lock (Databases)
            {
                Table(Connection, GetType()).TryGetValue(FID, out row);
            }

            values.Clear();
            if (row != null)
            {
                foreach (KeyValuePair<string, object> column in row)
                {
                    values.Add(column.Key, column.Value);
                }
            }

            Changed = false;
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>Removes the stored row.</summary>
        public virtual void Delete()
        {
            lock (Databases)
            {
                Table(Connection, GetType()).Remove(FID);
            }
        }

        /// <summary>True when a row of the table with this FID is stored.</summary>
        public static bool Exists<T>(TBConnection connection, long fid) where T : SurveyDataObject
        {
            lock (Databases)
            {
                return Table(connection, typeof(T)).ContainsKey(fid);
            }
        }

        /// <summary>The saved row of the record type with this FID, loaded.</summary>
        public static SurveyDataObject Load(Type type, TBConnection connection, long fid)
        {
            return (SurveyDataObject)Activator.CreateInstance(type, connection, fid);
        }

        /// <summary>The saved rows of a table, in FID order, that the condition accepts (all when it is null).</summary>
        public static List<T> Select<T>(TBConnection connection, Predicate<T> match) where T : SurveyDataObject
        {
            List<long> fids;
            lock (Databases)
            {
                fids = new List<long>(Table(connection, typeof(T)).Keys);
            }

            List<T> rows = new List<T>();
            foreach (long fid in fids)
            {
                T row = (T)Activator.CreateInstance(typeof(T), connection, fid);
                if (match == null || match(row))
                {
                    rows.Add(row);
                }
            }

            return rows;
        }

        protected T Get<T>(string column, T unset)
        {
            object value;
            return values.TryGetValue(column, out value) ? (T)value : unset;
        }

        /// <summary>Sets a column; the row is then changed until it is saved or reset.</summary>
        protected void Set(string column, object value)
        {
            object old;
            if (values.TryGetValue(column, out old) && Equals(old, value))
            {
                return;
            }

            values[column] = value;
            Changed = true;
            NotifyPropertyChanged(column);
        }

        private static SortedDictionary<long, Dictionary<string, object>> Table(TBConnection connection, Type type)
        {
            // A record class derived from another record class (e.g. a tachymeter station from the
            // session) keeps its rows in the table of the record class it derives from.
            while (type.BaseType != typeof(SurveyDataObject))
            {
                type = type.BaseType;
            }

            Dictionary<string, SortedDictionary<long, Dictionary<string, object>>> database = Databases.GetOrCreateValue(connection);
            SortedDictionary<long, Dictionary<string, object>> table;
            if (!database.TryGetValue(type.Name, out table))
            {
                table = new SortedDictionary<long, Dictionary<string, object>>();
                database.Add(type.Name, table);
            }

            return table;
        }
    }
}
