using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The rows of the owner-drawn tree list: each row's background, then in the first column its indent (a step a
    /// level), its check box (the state of the row's check box), its icon and its text, and the other columns' texts.
    /// The rectangles are kept on the row for its clicks; a click on the check box turns it.
    /// </summary>
    public partial class GenericTreeListView
    {
        private const TextFormatFlags RowTextFlags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;

        /// <summary>A click on the row's check box (its column span) turns it, as a click on the box itself does.</summary>
        private bool ClickCheckBox(GenericTreeListViewItem item, MouseEventArgs e)
        {
            if (!CheckBoxes || !item.Enabled || !(item.CheckBoxRect is Rectangle box) || e.X < box.Left || e.X >= box.Right)
                return false;
            item.Checked = item.ItemCheckBox.CheckState == CheckState.Unchecked;
            Invalidate();
            return true;
        }

        private void GenericTreeListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Item.Selected)
                e.Graphics.FillRectangle(mSelectBackBrush, e.Bounds);
        }

        private void GenericTreeListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            var item = e.Item as GenericTreeListViewItem;
            Color color = e.Item.Selected ? SystemColors.HighlightText : ForeColor;
            if (item == null || e.ColumnIndex > 0)
            {
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, e.Bounds, color, RowTextFlags);
                return;
            }
            var bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, Columns.Count > 0 ? Columns[0].Width : e.Bounds.Width, e.Bounds.Height);
            int x = bounds.X + mMargin + item.Level * mOneIndentWidth;
            item.ValidRect = Rectangle.FromLTRB(x, bounds.Y, bounds.Right, bounds.Bottom);
            if (CheckBoxes)
            {
                var box = new Rectangle(x, bounds.Y + (bounds.Height - mCheckBoxWidth) / 2, mCheckBoxWidth, mCheckBoxWidth);
                item.CheckBoxRect = box;
                ButtonState state = item.ItemCheckBox.CheckState == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked;
                ControlPaint.DrawCheckBox(e.Graphics, box, item.Enabled ? state : state | ButtonState.Inactive);
                x += mCheckBoxWidth + mMargin;
            }
            Image icon = SmallImageList == null ? null : item.ImageIndex >= 0 ? SmallImageList.Images[item.ImageIndex] : SmallImageList.Images[item.ImageKey];
            if (icon != null)
            {
                item.IconRect = new Rectangle(x, bounds.Y, mIconSize, mIconSize);
                e.Graphics.DrawImage(icon, (Rectangle)item.IconRect);
                x += mIconSize + mMargin;
            }
            item.ItemTextRect = Rectangle.FromLTRB(x, bounds.Y, bounds.Right, bounds.Bottom);
            TextRenderer.DrawText(e.Graphics, item.Text, Font, (Rectangle)item.ItemTextRect, color, RowTextFlags);
        }
    }
}
