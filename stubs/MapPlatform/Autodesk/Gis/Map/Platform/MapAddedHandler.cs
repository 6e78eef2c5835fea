// Stand-in for the map platform's handler of a map added to a drawing.
namespace Autodesk.Gis.Map.Platform
{
    public delegate void MapAddedHandler(object sender, AcMapMappingEventArgs args);
}
