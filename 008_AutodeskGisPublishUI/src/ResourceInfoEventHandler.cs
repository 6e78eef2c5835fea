/*
 * Declares the callback shape for events that carry a ResourceInfoEventArgs.
 */
namespace Autodesk.Gis.Publish.UI
{
    public delegate void ResourceInfoEventHandler(object sender, ResourceInfoEventArgs e);

}
