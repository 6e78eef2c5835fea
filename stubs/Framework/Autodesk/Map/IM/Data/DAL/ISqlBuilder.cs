// Stand-in for the framework's SQL builder of a database kind: writes values as SQL literals.
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Tools.Delegates;

namespace Autodesk.Map.IM.Data.DAL
{
    public interface ISqlBuilder
    {
        /// <summary>The value as an SQL literal of the data type, for the given column.</summary>
        string GetSqlLiteral(object value, DbDataType dataType, Lazy<IAttribute> attribute);
    }
}
