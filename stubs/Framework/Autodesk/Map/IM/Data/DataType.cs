// Stand-in for the framework's attribute data types.
namespace Autodesk.Map.IM.Data
{
    public enum DataType
    {
        String,
        Long,
        Double,
        Geometry,
    }
}
