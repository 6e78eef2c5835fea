// Stand-in for the framework's description of a document's coordinate system: its WKT, its id (SRID) and its code.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICsDescription
    {
        string Wkt { get; }

        /// <summary>The system's id (SRID).</summary>
        int Id { get; }

        /// <summary>The system's code in the coordinate system library.</summary>
        string GetCoordinateSystemCode();
    }
}
