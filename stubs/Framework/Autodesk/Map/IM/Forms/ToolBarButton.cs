// Stand-in for the framework's toolbar button: a text, an image name and a click event; the main window shows it.
using System;

namespace Autodesk.Map.IM.Forms
{
    public class ToolBarButton
    {
        public string Text { get; set; }

        public string ImageName { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
