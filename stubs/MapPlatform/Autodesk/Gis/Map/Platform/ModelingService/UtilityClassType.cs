// Stand-in for the map platform's modeling UtilityClassType: the kind of a utility class.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public enum UtilityClassType
    {
        Point,
        Line
    }
}
