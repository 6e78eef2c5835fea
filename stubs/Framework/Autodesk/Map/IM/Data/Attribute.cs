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
    }
}
