// Stand-in for the framework's position-finder entry: one configured search of the TB_POSITION_FINDER meta table, run on the document's database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data
{
    /// <summary>
    /// A sequential entry runs STATEMENT1..4 (rows of key and shown value) and GEOMETRY_STATEMENT1..4
    /// (the geometry as WKT text in the first column); both see the keys chosen so far as @P1..@P5.
    /// A flat entry searches TABLE_NAME by INPUT_COLUMN1..5; a plug-in entry names an assembly and class.
    /// </summary>
    public class PositionFinderEntry
    {
        /// <summary>Single and Multi name the result layouts of sequential and flat searches.</summary>
        public enum GUITypeEnum
        {
            Sequential,
            FlatSearch,
            PlugIn,
            Single = Sequential,
            Multi = FlatSearch,
        }

        public enum InputType
        {
            ComboBox,
            TextBox,
            Autocomplete,
        }

        private readonly TBConnection connection;
        private readonly IDictionary<string, object> values;

        internal PositionFinderEntry(TBConnection connection, IDictionary<string, object> values)
        {
            this.connection = connection;
            this.values = values;
        }

        public long ID => Convert.ToInt64(values["ID"], CultureInfo.InvariantCulture);

        public string Name => Text("NAME");

        public GUITypeEnum GuiType => (GUITypeEnum)Enum.Parse(typeof(GUITypeEnum), Text("GUI_TYPE"), true);

        public string TableName => Text("TABLE_NAME");

        public string PrimaryKeyColumn => Text("PRIMARY_KEY_COLUMN");

        public string GeometryColumn => Text("GEOMETRY_COLUMN");

        public string InputColumn1 => Text("INPUT_COLUMN1");

        public string InputColumn2 => Text("INPUT_COLUMN2");

        public string InputColumn3 => Text("INPUT_COLUMN3");

        public string InputColumn4 => Text("INPUT_COLUMN4");

        public string InputColumn5 => Text("INPUT_COLUMN5");

        public string StatementTitle1 => Text("STATEMENT_TITLE1");

        public string StatementTitle2 => Text("STATEMENT_TITLE2");

        public string StatementTitle3 => Text("STATEMENT_TITLE3");

        public string StatementTitle4 => Text("STATEMENT_TITLE4");

        public string StatementTitle5 => Text("STATEMENT_TITLE5");

        public InputType InputType1 => Input(1);

        public InputType InputType2 => Input(2);

        public InputType InputType3 => Input(3);

        public InputType InputType4 => Input(4);

        public string NotFoundMsg1 => Text("NOT_FOUND_MSG1");

        public string NotFoundMsg2 => Text("NOT_FOUND_MSG2");

        public string NotFoundMsg3 => Text("NOT_FOUND_MSG3");

        public string NotFoundMsg4 => Text("NOT_FOUND_MSG4");

        public string AssemblyName => Text("ASSEMBLY_NAME");

        public string Namespace => Text("NAMESPACE");

        public string ClassName => Text("CLASS_NAME");

        /// <summary>The number of sequential steps: the statements 1, 2, ... that are set.</summary>
        public int NumberOfSequentialSearches
        {
            get
            {
                int count = 0;
                while (count < 4 && !string.IsNullOrEmpty(Text("STATEMENT" + (count + 1)))) count++;
                return count;
            }
        }

        /// <summary>The step's statement with the keys written in as SQL text literals, for a caller that runs it alone.</summary>
        public string GetSequentialStatement(int searchNumber, string[] parameters)
        {
            string sql = Text("STATEMENT" + searchNumber) ?? string.Empty;
            for (int i = 5; i >= 1; i--)
            {
                string value = parameters != null && parameters.Length >= i ? parameters[i - 1] : null;
                sql = sql.Replace("@P" + i, value == null ? "NULL" : "'" + value.Replace("'", "''") + "'");
            }
            return sql;
        }

        /// <summary>The step's rows as PFSeqResult: the first column is the key, the second (else the first) the shown value.</summary>
        public ArrayList ExecuteSequentialSearch(int searchNumber, string[] parameters)
        {
            var results = new ArrayList();
            string[] columns;
            foreach (object[] row in connection.Query(Text("STATEMENT" + searchNumber), out columns, Parameters(parameters)))
                results.Add(new PFSeqResult(Convert.ToString(row[0], CultureInfo.InvariantCulture), Convert.ToString(row[row.Length > 1 ? 1 : 0], CultureInfo.InvariantCulture)));
            return results;
        }

        /// <summary>The geometry of the step's choice, or null when the step has no geometry statement or no row.</summary>
        public Geometry GetSequentialGeometry(int searchNumber, string[] parameters)
        {
            string sql = Text("GEOMETRY_STATEMENT" + searchNumber);
            return string.IsNullOrEmpty(sql) ? null : FirstGeometry(sql, Parameters(parameters));
        }

        /// <summary>
        /// The rows of the table whose input columns match the inputs (LIKE, so % is a wildcard) as PFFlatResult;
        /// an empty input or an unset column does not restrict the search.
        /// </summary>
        public ArrayList ExecuteFlatSearch(string[] parameters)
        {
            string[] inputColumns = { InputColumn1, InputColumn2, InputColumn3, InputColumn4, InputColumn5 };
            var conditions = new List<string>();
            for (int i = 0; i < inputColumns.Length; i++)
            {
                if (inputColumns[i] != null && parameters != null && i < parameters.Length && !string.IsNullOrEmpty(parameters[i]))
                    conditions.Add(inputColumns[i] + " LIKE @P" + (i + 1));
            }
            string sql = "SELECT " + PrimaryKeyColumn + ", " + string.Join(", ", inputColumns.Select(c => c ?? "NULL")) + " FROM " + TableName
                + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : string.Empty);
            var results = new ArrayList();
            string[] columns;
            foreach (object[] row in connection.Query(sql, out columns, Parameters(parameters)))
                results.Add(new PFFlatResult(Convert.ToString(row[0], CultureInfo.InvariantCulture),
                    row.Skip(1).Select(v => v is DBNull ? string.Empty : Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray()));
            return results;
        }

        /// <summary>The geometry of the row with that key, or null.</summary>
        public Geometry GetFlatGeometry(string primaryKey, string[] parameters)
        {
            return FirstGeometry("SELECT " + GeometryColumn + " FROM " + TableName + " WHERE " + PrimaryKeyColumn + " = @P1", primaryKey);
        }

        public override string ToString()
        {
            return Name;
        }

        private string Text(string column)
        {
            object value;
            return values.TryGetValue(column, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        private InputType Input(int number)
        {
            string text = Text("INPUT_TYPE" + number);
            return text == null ? InputType.ComboBox : (InputType)Enum.Parse(typeof(InputType), text, true);
        }

        private static object[] Parameters(string[] parameters)
        {
            var result = new object[5];
            if (parameters != null) Array.Copy(parameters, result, Math.Min(parameters.Length, 5));
            return result;
        }

        private Geometry FirstGeometry(string sql, params object[] parameters)
        {
            string[] columns;
            List<object[]> rows = connection.Query(sql, out columns, parameters);
            return rows.Count == 0 || rows[0][0] is DBNull ? null : Geometry.FromWkt(Convert.ToString(rows[0][0], CultureInfo.InvariantCulture));
        }

        /// <summary>A row of a sequential step: the key the next steps receive and the value shown.</summary>
        public class PFSeqResult
        {
            public PFSeqResult(string key, string value)
            {
                Key = key;
                Value = value;
            }

            public string Key { get; }

            public string Value { get; }

            public override string ToString()
            {
                return Value;
            }
        }

        /// <summary>A row of a flat search: the primary key and the values of the five input columns.</summary>
        public class PFFlatResult
        {
            public PFFlatResult(string key, string[] values)
            {
                Key = key;
                Values = values;
            }

            public string Key { get; }

            public string[] Values { get; }

            public string Value1 => Values[0];

            public string Value2 => Values[1];

            public string Value3 => Values[2];

            public string Value4 => Values[3];

            public string Value5 => Values[4];
        }

        /// <summary>The results as a list a grid binds to: columns bind to Value (sequential) or Value1..Value5 (flat).</summary>
        public class PFFlatResultWrapper : ArrayList
        {
            public PFFlatResultWrapper(ICollection results) : base(results)
            {
            }
        }
    }
}
