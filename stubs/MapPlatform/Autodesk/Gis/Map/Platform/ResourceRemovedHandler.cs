// Stand-in for the map platform's handler of a resource removed to a drawing's repository.
namespace Autodesk.Gis.Map.Platform
{
    public delegate void ResourceRemovedHandler(object sender, AcMapResourceEventArgs args);
}
