// Stand-in for the map platform's coordinate system library scopes.
namespace Autodesk.Gis.UI.CoordinateSystem.ViewModel
{
    public enum DefinitionType
    {
        Library,
        Project
    }
}
