// Stand-in for the map platform's coordinate system code kinds.
namespace Autodesk.Gis.UI.CoordinateSystem.ViewModel
{
    public enum CodeType
    {
        All,
        Epsg
    }
}
