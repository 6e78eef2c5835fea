// Stand-in for the map platform's handler of a resource added to a drawing's repository.
namespace Autodesk.Gis.Map.Platform
{
    public delegate void ResourceAddedHandler(object sender, AcMapResourceEventArgs args);
}
