// Stand-in for the framework's description of a document's coordinate system: its WKT.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICsDescription
    {
        string Wkt { get; }
    }
}
