// Stand-in for the framework's attribute (column) of a table: its name and data type.
namespace Autodesk.Map.IM.Data
{
    public class Attribute : DAL.Schema.IAttribute
    {
        public Attribute(string name, DataType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public DataType Type { get; }
    }
}
