// Stand-in for the framework's menus of a document, one per kind; the menu bar starts with a File entry.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms
{
    public class Menus
    {
        private readonly Dictionary<DocumentContextMenuType, Menu> menus = new Dictionary<DocumentContextMenuType, Menu>();

        public Menus()
        {
            Item(DocumentContextMenuType.DesktopLayout).MenuItems.Add(new MenuItem { Name = NamedMenuItemType.File.ToString() }, "&File");
        }

        public Menu Item(DocumentContextMenuType type)
        {
            Menu menu;
            if (!menus.TryGetValue(type, out menu))
                menus.Add(type, menu = new Menu());
            return menu;
        }
    }
}
