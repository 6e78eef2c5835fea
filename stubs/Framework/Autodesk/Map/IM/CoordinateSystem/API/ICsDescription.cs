// Stand-in for the framework's description of a document's coordinate system: its WKT and its id (SRID).
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICsDescription
    {
        string Wkt { get; }

        /// <summary>The system's id (SRID).</summary>
        int Id { get; }
    }
}
