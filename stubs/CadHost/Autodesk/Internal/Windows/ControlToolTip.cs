// Stand-in for the CAD host's rich control tooltip: holds the content a control shows as its tooltip, or the caption set for a WinForms control.
namespace Autodesk.Internal.Windows
{
    public class ControlToolTip
    {
        private System.Windows.Forms.ToolTip toolTip;

        public object Content { get; set; }

        /// <summary>Shows the caption as the control's tooltip.</summary>
        public void SetToolTip(System.Windows.Forms.Control control, string caption)
        {
            (toolTip ?? (toolTip = new System.Windows.Forms.ToolTip())).SetToolTip(control, caption);
        }
    }
}
