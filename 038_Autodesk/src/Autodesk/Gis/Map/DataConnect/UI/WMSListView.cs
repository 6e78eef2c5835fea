/*
 * Gives a list view auto-hide columns and owner-drawn cells. A column whose HasAutoHideColumn is
 * set has a hidden neighbour at the next index. Hovering its cells widens that neighbour to about
 * 120 pixels and marks it Unpin. Hovering a column without the flag shrinks the neighbour back to
 * 0 and marks it None. Clicking the revealed column's header pins it (Pin) or, when already
 * pinned, collapses it again. _CurrentUnhideColumnIndex is the shared state that tracks which
 * column is revealed, with -1 meaning none. Drawing colours cells by each column's status and
 * paints a colour swatch in colour columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.Gis.Map.HiPPI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class WMSListView : ListViewEx
    {
        /// <summary>
        /// Index of the revealed auto-hide column, or -1 when none is revealed; the constructor
        /// sets -1.
        /// </summary>
        private int _CurrentUnhideColumnIndex = 0;
        private ImageList imageListHideColumn = null;
        private double dpiXScale;
        private double dpiYScale;

        public WMSListView()
            : base()
        {
            //get hippi scale
            dpiXScale = HiDpi.GetMonitorDpiXScale(IntPtr.Zero);
            dpiYScale = HiDpi.GetMonitorDpiYScale(IntPtr.Zero);


            this.OwnerDraw = true;
            this.DoubleBuffered = true;

            _CurrentUnhideColumnIndex = -1;
            imageListHideColumn = new ImageList();
            Image pinColumn = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(UIRes.ResourceMgr.Instance.ResourceManager, "Pincolumn", UIRes.ResourceMgr.Instance.CultureInfo, false);
            Image unpinColumn = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(UIRes.ResourceMgr.Instance.ResourceManager, "Unpincolumn", UIRes.ResourceMgr.Instance.CultureInfo, false);

            // Icons are 16 pixels scaled by DPI, so a scale of 1.5 gives 24 by 24. The pin image
            // is added at position 0 and the unpin image at position 1.
            imageListHideColumn.ImageSize = new Size((int)(dpiXScale * 16), (int)(dpiYScale * 16));
            imageListHideColumn.Images.Add(pinColumn);
            imageListHideColumn.Images.Add(unpinColumn);
            
        }

        /// <summary>
        /// Marks every auto-hide neighbour column, found at the flagged column's index plus one,
        /// with image 1.
        /// </summary>
        public void SetColumnImage()
        {
            foreach (ColumnHeaderEx column in this.Columns)
            {
                if (column.HasAutoHideColumn)
                {
                    _setColumnImage(column.Index + 1, 1);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            ListViewHitTestInfo info = HitTest(e.X, e.Y);
            if (info.Item == null)
                return;

            Rectangle rect = Rectangle.Empty;
            int index = -1;

            // Finds which sub-item lies under the cursor, because HitTest alone is not used to get
            // a column index here.
            for (int i = 0; i < info.Item.SubItems.Count; i++)
            {
                rect = this.GetSubItemBounds(info.Item, i);
                if (rect.Contains(e.X, e.Y))
                {
                    index = i;
                    break;
                }
            }


            if ((index != -1) && (index < this.Columns.Count))
            {
                ColumnHeaderEx currColumn = (ColumnHeaderEx)this.Columns[index];
                if (currColumn.HasAutoHideColumn == false)
                {
                    // A column without the flag was hovered, so any revealed Unpin column is
                    // collapsed. A pinned column stays open.
                    if (currColumn.Index != _CurrentUnhideColumnIndex)
                    {
                        if (_CurrentUnhideColumnIndex == -1)
                        {
                            base.OnMouseMove(e);
                            return;
                        }

                        ColumnHeaderEx column = (ColumnHeaderEx)this.Columns[_CurrentUnhideColumnIndex];
                        if (column.Status != ColumnHeaderExStatus.Unpin)
                        {
                            base.OnMouseMove(e);
                            return;
                        }

                        if (column.Width > 0)
                        {
                            // Shrinks in steps of 5, and the last step subtracts whatever is left
                            // so the width lands on exactly 0. Example: 12, then 7, then 2, then
                            // 0.
                            do
                            {
                                if ((column.Width - 5) < 0)
                                    column.Width -= column.Width;
                                else
                                    column.Width -= 5;

                            } while (column.Width > 0);
                        }

                        column.Status = ColumnHeaderExStatus.None;
                        _CurrentUnhideColumnIndex = -1;
                        base.OnMouseMove(e);
                        return;
                    }
                }
                
                if (currColumn.Index != _CurrentUnhideColumnIndex)
                {
                    // Reveals the neighbour to the right of the hovered column, which must exist
                    // at index+1.
                    ColumnHeaderEx column = (ColumnHeaderEx)this.Columns[index+1];

                    if (column.Status == ColumnHeaderExStatus.None)
                    {
                        if (column.Width < 120)
                        {
                            // Grows in steps of 5 until the width reaches at least 120. A start of
                            // 0 ends at 120, but a start of 118 ends at 123.
                            do
                            {
                                column.Width += 5;
                            } while (column.Width < 120);

                        }

                        column.Status = ColumnHeaderExStatus.Unpin;
                        _CurrentUnhideColumnIndex = column.Index;
                       
                    }
                    
                }
                else
                {
                    // The cursor is over the already revealed column, so nothing changes and the
                    // base handler is skipped.
                    return;
                }

            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Acts only on the header of the revealed column. Clicking a pinned column collapses it to
        /// 0 and clears the revealed index. Clicking an Unpin column pins it and whitens its cells.
        /// </summary>
        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            if (_CurrentUnhideColumnIndex == e.Column)
            {
                ColumnHeaderEx column = (ColumnHeaderEx)this.Columns[e.Column];

                if (column.Status == ColumnHeaderExStatus.Pin)
                {
                    _setColumnImage(e.Column, 1);

                    // The status is still Pin at this point, so this branch always runs after the
                    // check above.
                    if (column.Status != ColumnHeaderExStatus.None)
                    {
                        if (column.Width > 0)
                        {
                            do
                            {
                                if ((column.Width - 5) < 0)
                                    column.Width -= column.Width;
                                else
                                    column.Width -= 5;

                            } while (column.Width > 0);
                        }

                        column.Status = ColumnHeaderExStatus.None;
                        _CurrentUnhideColumnIndex = -1;
                    }
                }
                else
                {
                    column.Status = ColumnHeaderExStatus.Pin;
                    _setColumnImage(e.Column, 0);

                    foreach (ListViewItem item in this.Items)
                    {
                        item.SubItems[e.Column].BackColor = Color.White;
                    }
                }
            }
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            // Headers are drawn by the system, because OwnerDraw would otherwise leave them to
            // this handler.
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            ColumnHeaderCollection colCol = this.Columns;

            // Colour cells with text get a swatch in the row Tag's ItemColor. This requires each
            // such row's Tag to be a WMSLayerItem.
            if (((ColumnHeaderEx)colCol[e.ColumnIndex]).IsColorColumn && e.SubItem.Text != string.Empty)
            {
                e.DrawBackground();
                
                
                Graphics g = e.Graphics;
                Color color = ((WMSLayerItem)e.Item.Tag).ItemColor;

                //rectangle Color box
                Rectangle rect = e.Bounds;
                rect.Offset(2, 2);
                // At a scale of 1, with bounds at (0,0) and a height of 20, the swatch is
                // (2,2,20,16). The text then starts at x=25, past the swatch's right edge at 22.
                rect.Width = Convert.ToInt32(dpiXScale * 20);
                rect.Height = rect.Height - Convert.ToInt32(dpiYScale * 4);

                g.DrawRectangle(Pens.Black, rect);
                g.FillRectangle(new SolidBrush(color), rect);

                //initial Draw right side text
                float x = (float)(dpiXScale*25 + e.Bounds.Left);
                float y = e.Bounds.Top;
                g.DrawString(e.SubItem.Text, this.Font, new SolidBrush(this.ForeColor), x, (float)y);
            }
            else
            {
                e.DrawDefault = true;
            }

            ColumnHeaderEx column = (ColumnHeaderEx)this.Columns[e.ColumnIndex];

            // Hidden or revealed columns shade non-empty cells light grey, while pinned columns
            // use white.
            if ((column.Status == ColumnHeaderExStatus.None) ||
                (column.Status == ColumnHeaderExStatus.Unpin))
            {
                if (e.SubItem.Text != String.Empty)
                {
                    e.SubItem.BackColor = Color.LightGray;
                }
            }
            if (column.Status == ColumnHeaderExStatus.Pin)
            {
                e.SubItem.BackColor = Color.White;
            }

            base.OnDrawSubItem(e);
        }
    }

    /// <summary>
    /// Compares items by their position in the list, so sorting restores the list's display order.
    /// </summary>
    internal class ListViewItemIndexComparer : IComparer
    {
        public virtual int Compare(object x, object y)
        {
            return ((ListViewItem)x).Index - ((ListViewItem)y).Index;
        }
        public virtual bool Equals(ListViewItem x, ListViewItem y)
        {
            return x.Equals(y);
        }
        public virtual int GetHashCode(ListViewItem obj)
        {
            return obj.GetHashCode();
        }
    }
}
