// Stand-in for the framework's command parameter: a named value of a data type, given to a command.
using System.Data;

namespace Autodesk.Map.IM.Data.DAL
{
    public class DataParameter : IDbDataParameter
    {
        public DataParameter(string name, DbDataType type, object value, ParameterDirection direction)
        {
            ParameterName = name;
            DataType = type;
            Value = value;
            Direction = direction;
        }

        public DbDataType DataType { get; }

        public DbType DbType
        {
            get { return DataType == DbDataType.Long ? DbType.Int64 : DbType.Object; }
            set { }
        }

        public ParameterDirection Direction { get; set; }

        public bool IsNullable => true;

        public string ParameterName { get; set; }

        public string SourceColumn { get; set; }

        public DataRowVersion SourceVersion { get; set; }

        public object Value { get; set; }

        public byte Precision { get; set; }

        public byte Scale { get; set; }

        public int Size { get; set; }
    }
}
