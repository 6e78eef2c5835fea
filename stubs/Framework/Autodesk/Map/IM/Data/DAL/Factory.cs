// Stand-in for the framework's data-access factory of a connection: its SQL builder; the databases here keep geometries as WKT text, so geometry literals are quoted WKT.
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Tools.Delegates;
using NetTopologySuite.IO;

namespace Autodesk.Map.IM.Data.DAL
{
    public class Factory
    {
        private Factory()
        {
        }

        public static Factory GetInstance(Connection connection)
        {
            return new Factory();
        }

        public ISqlBuilder CreateSqlBuilder(Connection connection)
        {
            return new SqlBuilder();
        }

        private sealed class SqlBuilder : ISqlBuilder
        {
            /// <summary>A geometry as quoted WKT text, e.g. 'POLYGON ((0 0, 4 0, 4 2, 0 0))'; null as NULL; other values as quoted text.</summary>
            public string GetSqlLiteral(object value, DbDataType dataType, Lazy<IAttribute> attribute)
            {
                if (value == null)
                    return "NULL";
                string text = value is Graphic.Geometry ? new WKTWriter().Write(Condition.ToNts(value)) : value.ToString();
                return "'" + text.Replace("'", "''") + "'";
            }
        }
    }
}
