// Stand-in for the framework's menu click handler type.
namespace Autodesk.Map.IM.Forms.Events
{
    public delegate void MenuItemClickEventHandler(object sender, MenuItemClickEventArgs e);
}
