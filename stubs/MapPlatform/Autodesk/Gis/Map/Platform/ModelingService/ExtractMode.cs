// Stand-in for the map platform's modeling ExtractMode: whether extracting a child object takes its parent along.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public enum ExtractMode
    {
        None,
        ManyToOne
    }
}
