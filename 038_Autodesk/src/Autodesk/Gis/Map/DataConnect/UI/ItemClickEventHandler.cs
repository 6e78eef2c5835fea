/*
 * Handler shape for the tree list's item icon and text click events.
 */
namespace Autodesk.Gis.Map.DataConnect.UI
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
