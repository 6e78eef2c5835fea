/*
 * Draws the list's items itself so that, while the list is open, moving the highlight to a new
 * item asks the TooltipShow handler for text and shows it beside that item. Closing the list hides
 * the tooltip and forgets the item, so the next opening shows it again.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// A combo box whose drop-down list shows a tooltip for the highlighted item; the text comes from TooltipShow.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        public delegate void TooltipShowHandler(ComboBoxEx comboEx, int index, StringBuilder desc);

        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Index of the item whose tooltip was last requested; -1 means none, so the first
        /// highlighted item always triggers a request.
        /// </summary>
        private int _tooltipIndex = -1;

        public ComboBoxEx()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public TooltipShowHandler TooltipShow { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                // The index check stops a repaint of the same highlighted item from asking again
                // and reshowing the tooltip.
                if ((e.State & DrawItemState.Selected) != 0 && DroppedDown && e.Index != _tooltipIndex)
                {
                    _tooltipIndex = e.Index;
                    var desc = new StringBuilder();
                    TooltipShow?.Invoke(this, e.Index, desc);
                    // An empty description shows nothing but still records the index, so that item
                    // is not asked again while the list stays open.
                    if (desc.Length > 0)
                    {
                        _toolTip.Show(desc.ToString(), this, e.Bounds.Right, e.Bounds.Bottom + Height);
                    }
                }
            }
            e.DrawFocusRectangle();
        }

        protected override void OnDropDownClosed(System.EventArgs e)
        {
            _toolTip.Hide(this);
            _tooltipIndex = -1;
            base.OnDropDownClosed(e);
        }
    }
}
