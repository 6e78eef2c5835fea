// Stand-in for the map platform's modeling ExtractBackwardsMode: whether extracting a parent object takes its children along.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public enum ExtractBackwardsMode
    {
        None,
        ManyToOne
    }
}
