// Stand-in for the framework's feature class: a named table of features of one connection (FID and GEOM as WKT text), described by its row of the TB_DICTIONARY meta table (with its kind and topic).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
                {
                    object geometry = row["GEOM"];
                    features.Add(new Feature(this, Convert.ToInt64(row["FID"], CultureInfo.InvariantCulture),
                        geometry == null ? null : Geometry.FromWkt(Convert.ToString(geometry, CultureInfo.InvariantCulture))));
                }
            }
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
