// Stand-in for the map platform's handler of a resource modified to a drawing's repository.
namespace Autodesk.Gis.Map.Platform
{
    public delegate void ResourceModifiedHandler(object sender, AcMapResourceEventArgs args);
}
