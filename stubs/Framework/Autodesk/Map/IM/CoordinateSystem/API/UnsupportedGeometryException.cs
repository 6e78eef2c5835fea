// Stand-in for the framework's error of a geometry kind that a coordinate transformation cannot convert.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public class UnsupportedGeometryException : CoordinateSystemException
    {
        public UnsupportedGeometryException(string geometryType)
            : base("Geometries of type " + geometryType + " cannot be converted.")
        {
            GeometryType = geometryType;
        }

        public string GeometryType { get; }
    }
}
