// Stand-in for the framework's menu: the entries of one document menu.
namespace Autodesk.Map.IM.Forms
{
    public class Menu
    {
        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();
    }
}
