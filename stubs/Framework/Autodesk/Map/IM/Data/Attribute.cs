// Stand-in for the framework's attribute (column) of a table: its name, caption and data type, and in a feature's row its value and whether it was changed.
namespace Autodesk.Map.IM.Data
{
    public class Attribute : DAL.Schema.IAttribute
    {
        private object value;

        public Attribute(string name, DataType type)
        {
            Name = name;
            Type = type;
            Caption = name;
        }

        public string Name { get; }

        /// <summary>The name shown to users; the column's name unless set.</summary>
        public string Caption { get; set; }

        public DataType Type { get; }

        /// <summary>The attribute's value in a feature's row; null for a column of a table or a NULL value. Setting it marks the attribute modified.</summary>
        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Modified = true;
            }
        }

        /// <summary>Whether the value was set since the row was read.</summary>
        public bool Modified { get; set; }

        /// <summary>Whether the value is NULL.</summary>
        public bool IsDBNull => value == null || value is System.DBNull;

        /// <summary>The value as text; empty for none.</summary>
        public string ValueString
        {
            get { return Value == null ? string.Empty : System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
