// Stand-in for the framework's list of toolbar buttons.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms
{
    public class ToolBarButtons : IEnumerable<ToolBarButton>
    {
        private readonly List<ToolBarButton> buttons = new List<ToolBarButton>();

        /// <summary>Adds the button with the given image name and text and returns it.</summary>
        public ToolBarButton Add(ToolBarButton button, string imageName, string text)
        {
            button.ImageName = imageName;
            button.Text = text;
            buttons.Add(button);
            return button;
        }

        public IEnumerator<ToolBarButton> GetEnumerator() => buttons.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
