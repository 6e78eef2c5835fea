// Stand-in for the framework's attribute (column) of a table: its name, caption and data type.
namespace Autodesk.Map.IM.Data
{
    public class Attribute : DAL.Schema.IAttribute
    {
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

        /// <summary>The attribute's value in a feature's row; null for a column of a table.</summary>
        public object Value { get; set; }

        /// <summary>The value as text; empty for none.</summary>
        public string ValueString
        {
            get { return Value == null ? string.Empty : System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
