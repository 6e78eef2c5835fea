// Stand-in for the Oracle server's SDO_GEOM.SDO_UNION on the SQLite files the schemas stand as: the union of two WKT geometries through NetTopologySuite (the tolerance is not applied).
using System;
using Mono.Data.Sqlite;
using NetTopologySuite.IO;

namespace Autodesk.Map.IM.Data.Provider
{
    [SqliteFunction(Name = "SDO_UNION", Arguments = 3, FuncType = FunctionType.Scalar)]
    internal sealed class SdoUnionFunction : SqliteFunction
    {
        /// <summary>The union of the two geometries; NULL when either is NULL, as on the server.</summary>
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull)
                return DBNull.Value;
            var reader = new WKTReader();
            return new WKTWriter().Write(reader.Read(Convert.ToString(args[0])).Union(reader.Read(Convert.ToString(args[1]))));
        }
    }
}
