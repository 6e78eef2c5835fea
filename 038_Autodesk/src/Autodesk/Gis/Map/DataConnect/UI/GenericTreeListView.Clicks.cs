/*
 * Turns mouse clicks on the tree list's rows into item events. A single click first goes to
 * ClickCheckBox. Only if that did not toggle the row's box is the click tested against the icon
 * and text rectangles that the drawing code stored on the item. A double click skips the check
 * box, and the icon is tested before the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class GenericTreeListView
    {
        /// <summary>A click on an item's check box turns it; one on its icon or text raises ItemIconClicked or ItemTextClicked.</summary>
        private void GenericTreeListView_MouseClick(object sender, MouseEventArgs e)
        {
            GenericTreeListViewItem item = GetItemAt(e.X, e.Y) as GenericTreeListViewItem;
            // ClickCheckBox returns true after toggling the box, which ends the click here.
            if (item == null || ClickCheckBox(item, e))
                return;
            var args = new ItemClickEventArgs(item, e.Button, e.Clicks, e.X, e.Y, e.Delta);
            if (item.IconRect is Rectangle icon && icon.Contains(e.Location))
                raise_ItemIconClicked(this, args);
            else if (item.ItemTextRect is Rectangle text && text.Contains(e.Location))
                raise_ItemTextClicked(this, args);
        }

        private void GenericTreeListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            GenericTreeListViewItem item = GetItemAt(e.X, e.Y) as GenericTreeListViewItem;
            if (item == null)
                return;
            var args = new ItemClickEventArgs(item, e.Button, e.Clicks, e.X, e.Y, e.Delta);
            if (item.IconRect is Rectangle icon && icon.Contains(e.Location))
                raise_ItemIconDoubleClicked(this, args);
            else if (item.ItemTextRect is Rectangle text && text.Contains(e.Location))
                raise_ItemTextDoubleClicked(this, args);
        }
    }
}
