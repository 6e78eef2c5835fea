// Stand-in for the framework's menu click event data: the clicked entry.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class MenuItemClickEventArgs : EventArgs
    {
        public MenuItemClickEventArgs(MenuItem menuItem)
        {
            MenuItem = menuItem;
        }

        public MenuItem MenuItem { get; }
    }
}
