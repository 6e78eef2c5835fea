// Stand-in for the map platform's kinds of coordinate system library entries.
namespace Autodesk.Gis.UI.CoordinateSystem.ViewModel
{
    public enum DefinitionType
    {
        CoordinateSystem,
        Projected,
        Geographic,
        Datum,
        Ellipsoid
    }
}
