// Stand-in for the framework's toolbar button: a text, an image name and a click event; the main window shows it.
using System;

namespace Autodesk.Map.IM.Forms
{
    public class ToolBarButton
    {
        public string Text { get; set; }

        public string ImageName { get; set; }

        /// <summary>The name the button is known by.</summary>
        public string Key { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>Hides the button.</summary>
        public void SetInvisible()
        {
            Visible = false;
        }

        public event EventHandler Click;

        public void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
