// Stand-in for the framework's split button: a button whose split part opens its context menu.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms.UserControls.SplitButton
{
    public class SplitButton : Button
    {
        /// <summary>Whether the button shows its split part (the context menu's arrow).</summary>
        public bool ShowSplit { get; set; } = true;
    }
}
