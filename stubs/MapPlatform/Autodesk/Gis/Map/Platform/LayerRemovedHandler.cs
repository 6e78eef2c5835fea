// Stand-in for the map platform's handler of a layer taken out of a map.
namespace Autodesk.Gis.Map.Platform
{
    public delegate void LayerRemovedHandler(object sender, AcMapMappingEventArgs args);
}
