// Stand-in for the framework's menu-initialisation event data: the document's menus.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class MenusEventArgs : EventArgs
    {
        public MenusEventArgs(Menus menus)
        {
            Menus = menus;
        }

        public Menus Menus { get; }
    }
}
