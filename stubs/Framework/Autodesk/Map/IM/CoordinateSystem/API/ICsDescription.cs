// Stand-in for the framework's description of a document's coordinate system: its WKT and its SRID.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ICsDescription
    {
        string Wkt { get; }

        /// <summary>The SRID of the system.</summary>
        long Id { get; }
    }
}
