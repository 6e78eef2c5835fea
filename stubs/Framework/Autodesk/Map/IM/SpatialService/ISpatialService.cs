// Stand-in for the framework's spatial service contract: set operations on polygons.
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.SpatialService
{
    public interface ISpatialService : IService
    {
        /// <summary>The part of the first polygon that the second does not cover.</summary>
        Geometry DifferencePolygon(Polygon polygon, Polygon other);
    }
}
