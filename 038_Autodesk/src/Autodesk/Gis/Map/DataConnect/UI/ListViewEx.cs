using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// A details list view that can host an editing control over one of its cells.
    /// </summary>
    public class ListViewEx : ListView
    {
        /// <summary>Column states beside those of ColumnHeaderEx.</summary>
        public static class ColumnStatus
        {
            /// <summary>A column whose values are fixed; it starts hidden.</summary>
            public const int Committed = 3;
        }

        private readonly Dictionary<Control, Point> _embeddedControls = new Dictionary<Control, Point>();

        public void AddEmbeddedControl(Control control, int col, int row)
        {
            _embeddedControls[control] = new Point(col, row);
            Controls.Add(control);
            PlaceEmbeddedControl(control);
        }

        public void RemoveEmbeddedControl(Control control)
        {
            if (_embeddedControls.Remove(control))
            {
                Controls.Remove(control);
            }
        }

        public bool ContainsEmbeddedControl(Control control)
        {
            return _embeddedControls.ContainsKey(control);
        }

        /// <summary>The bounds of a cell; column 0 spans the item's label.</summary>
        public Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            if (subItem == 0 || subItem >= item.SubItems.Count)
            {
                Rectangle label = item.GetBounds(ItemBoundsPortion.Label);
                return subItem == 0 ? label : Rectangle.Empty;
            }
            return item.SubItems[subItem].Bounds;
        }

        /// <summary>Scrolls so that the row under the rectangle shows.</summary>
        public void ScrollRectVisible(Rectangle rect)
        {
            ListViewItem item = GetItemAt(rect.X, rect.Y + rect.Height / 2);
            item?.EnsureVisible();
        }

        private void PlaceEmbeddedControl(Control control)
        {
            Point cell = _embeddedControls[control];
            if (cell.Y < Items.Count)
            {
                control.Bounds = GetSubItemBounds(Items[cell.Y], cell.X);
            }
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            foreach (Control control in _embeddedControls.Keys)
            {
                PlaceEmbeddedControl(control);
            }
        }
    }
}
