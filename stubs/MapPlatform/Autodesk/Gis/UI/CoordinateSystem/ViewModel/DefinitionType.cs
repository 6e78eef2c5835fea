// Stand-in for the map platform's coordinate system library scopes and kinds of entries.
namespace Autodesk.Gis.UI.CoordinateSystem.ViewModel
{
    public enum DefinitionType
    {
        Library,
        Project,
        CoordinateSystem,
        Projected,
        Geographic,
        Datum,
        Ellipsoid
    }
}
