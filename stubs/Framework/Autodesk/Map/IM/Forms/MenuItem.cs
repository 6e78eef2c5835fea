// Stand-in for the framework's menu entry: a text, sub-entries and a click event; the main window shows it.
using Autodesk.Map.IM.Forms.Events;

namespace Autodesk.Map.IM.Forms
{
    public class MenuItem
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();

        public event MenuItemClickEventHandler Click;

        public void PerformClick()
        {
            Click?.Invoke(this, new MenuItemClickEventArgs(this));
        }
    }
}
