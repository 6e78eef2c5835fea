// Stand-in for the framework's database data types of values written into SQL.
namespace Autodesk.Map.IM.Data.DAL
{
    public enum DbDataType
    {
        /// <summary>A polygon, with holes or not.</summary>
        PolygonDonut,

        /// <summary>A 64-bit integer.</summary>
        Long
    }
}
