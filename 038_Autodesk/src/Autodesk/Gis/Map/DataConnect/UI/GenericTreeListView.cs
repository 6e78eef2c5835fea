/*
 * Shows a hierarchy of GenericTreeListViewItem rows as a details-mode list that it paints itself,
 * scaling icon, indent and check-box sizes to the display DPI. Items join through Add, which wires
 * each row's check-box, expand and collapse events back to this view. The view reacts by cascading
 * check states up and down the tree, toggling expansion, and raising its own public events. Mouse
 * movement paints a hover highlight straight onto the screen and keeps the hovered row in
 * mHoveredItem until RestoreHoveredItem repaints it. Keyboard handling toggles checks with space
 * and collapses or expands the last selected row with the arrow keys.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Autodesk.Gis.Map.HiPPI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class GenericTreeListView : ListViewEx
    {
        #region Events
        /// <summary>
        /// The constructor subscribes the view's own OnItem handlers to these four click events, so
        /// they run before any handler added later by outside code.
        /// </summary>
        public event ItemClickEventHandler ItemTextClicked;
        public event ItemClickEventHandler ItemIconClicked;
        public event ItemClickEventHandler ItemTextDoubleClicked;
        public event ItemClickEventHandler ItemIconDoubleClicked;
        public event EventHandler ItemCheckBoxChecked;
        public event EventHandler ItemExpanded;
        public event EventHandler ItemCollapsed;

        #endregion Events

        #region Fields

        /// <summary>
        /// mHoveredItem is the row that currently has the hover highlight painted. It changes only
        /// after a successful paint, and RestoreHoveredItem sets it back to null.
        /// </summary>
        private GenericTreeListViewItem mHoveredItem = null;
        /// <summary>
        /// mHoveringItem is the row under the pointer on the most recent mouse move. It updates
        /// even when no highlight gets painted, and it is exposed through GetHoveringItem.
        /// </summary>
        private GenericTreeListViewItem mHoveringItem = null;
        private Brush mSelectBackBrush = null;
        /// <summary>
        /// Set by the column header draw handler and used by GetVisibleItems as the y offset of the
        /// first row. It stays 0 until the header has been painted once.
        /// </summary>
        private int mColumnHeight = 0;
        /// <summary>
        /// Set true in the constructor and changed only through the CheckBoxes property. It decides
        /// whether Add wires check-box events and whether space toggles checks.
        /// </summary>
        private bool mHasCheckBox;

        // The tree list view view can have its own icon and indent sizes
        private int mIconSize;                      // icon size for the treelistview
        private int mOneIndentWidth;                // one node level offset width.
        private int mCheckBoxWidth;
        private int mMargin;

        /// <summary>
        /// Sizes are DPI-scaled and rounded with Convert.ToInt32, which rounds halves to even. For
        /// example, a factor of 1.5 gives icon and indent 24, check box 19.5 rounded to 20, and
        /// margin 1.5 rounded to 2.
        /// </summary>
        public GenericTreeListView()
        {
            try
            {
                Color color = Color.FromArgb(10, 36, 106);
                mSelectBackBrush = new SolidBrush(color);
                mHasCheckBox = true;

                double dpiScalingInYFactor = Autodesk.Gis.Map.HiPPI.HiDpi.GetDpiScalingValue();
                double dScaledSizeInY = dpiScalingInYFactor * 16;
                mIconSize = Convert.ToInt32(dScaledSizeInY);
                mOneIndentWidth = Convert.ToInt32(dScaledSizeInY);
                mCheckBoxWidth = Convert.ToInt32(dpiScalingInYFactor * 13);
                mMargin = Convert.ToInt32(dpiScalingInYFactor);

                initializeSettings();
                registerEventHandlers();
            }
            catch
            {
                // If any setup step throws, the partly built control is disposed before the
                // exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Hides the base View so the view is always reported as Details, and any assignment forces
        /// Details.
        /// </summary>
        public new View View
        {
            get
            {
                return View.Details;
            }
            set
            {
                base.View = View.Details;
            }
        }

        /// <summary>
        /// Only the local flag is stored, and the base list view's own check boxes are always
        /// turned off. This leaves check boxes to the items' ItemCheckBox controls.
        /// </summary>
        public new bool CheckBoxes
        {
            get
            {
                return mHasCheckBox;
            }

            set
            {
                mHasCheckBox = value;
                base.CheckBoxes = false;
            }
        }

        /// <summary>
        /// Returns the checked items of the treeListView.
        /// </summary>
        public List<GenericTreeListViewItem> CheckedItemsEx
        {
            // Returns an empty list when CheckBoxes is false. Otherwise it collects checked rows
            // depth-first, parent before children, including children of collapsed rows.
            get
            {
                List<GenericTreeListViewItem> checkedItems = new List<GenericTreeListViewItem>();
                if (this.CheckBoxes)
                {
                    foreach (GenericTreeListViewItem root in this.Items)
                    {
                        // Items holds expanded child rows as well as roots, so a row whose parent
                        // is also in Items is skipped, since walking the parent's subtree reaches it.
                        if (root.Parent == null || !this.Items.Contains(root.Parent))
                            getCheckedItems(root, checkedItems);
                    }
                }

                GC.KeepAlive(this);
                return checkedItems;
            }
        }
        #endregion Properties

        #region Override Methods

        /// <summary>
        /// Keeps default header drawing and records the header height, which GetVisibleItems needs
        /// to find the first row.
        /// </summary>
        private void GenericTreeListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            Rectangle rect = e.Bounds;
            mColumnHeight = rect.Height;
            GC.KeepAlive(this);
        }

        #endregion Override Methods

        #region Methods

        // Initialize tree list view item
        private void initializeSettings()
        {
            // View and CheckBoxes here go through this class's new properties, so Details is
            // forced and the base check boxes stay off. OwnerDraw makes the Draw events fire.
            this.Dock = DockStyle.Fill;
            this.View = View.Details;
            FullRowSelect = true;
            DoubleBuffered = true;
            CheckBoxes = true;
            OwnerDraw = true;
        }

        // Register event handlers
        private void registerEventHandlers()
        {
            DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.GenericTreeListView_DrawColumnHeader);
            DrawItem += new DrawListViewItemEventHandler(this.GenericTreeListView_DrawItem);
            DrawSubItem += new DrawListViewSubItemEventHandler(this.GenericTreeListView_DrawSubItem);
            this.MouseClick += new MouseEventHandler(this.GenericTreeListView_MouseClick);
            this.MouseDoubleClick += new MouseEventHandler(this.GenericTreeListView_MouseDoubleClick);

            ItemTextClicked += new ItemClickEventHandler(this.OnItemTextClicked);
            ItemIconClicked += new ItemClickEventHandler(this.OnItemIconClicked);
            ItemTextDoubleClicked += new ItemClickEventHandler(this.OnItemTextDoubleClicked);
            ItemIconDoubleClicked += new ItemClickEventHandler(this.OnItemIconDoubleClicked);
        }

        /// <summary>
        /// Recursive pre-order walk over Children rather than Items, so rows hidden under collapsed
        /// parents are still visited. Indeterminate rows are not added.
        /// </summary>
        private void getCheckedItems(GenericTreeListViewItem item, List<GenericTreeListViewItem> checkedItems)
        {
            if (item != null)
            {
                if (item.ItemCheckBox.CheckState == CheckState.Checked)
                    checkedItems.Add(item);

                foreach (GenericTreeListViewItem child in item.Children)
                {
                    getCheckedItems(child, checkedItems);
                }
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Probes rows top to bottom by hit-testing at x = 10. The first probe is half a row below
        /// the header, and later probes step by the row height. For example, a header of 24 and
        /// rows of 20 probe y = 34, 54, 74 and so on, stopping at the first probe that hits no
        /// item.
        /// </summary>
        public ArrayList GetVisibleItems()
        {
            ArrayList items = new ArrayList();
            int incr, y;
            GenericTreeListViewItem item;

            item = (GenericTreeListViewItem)TopItem;
            if (((item == null) || (item.ValidRect == null)))
            {
                GC.KeepAlive(this);
                return items;
            }

            incr = mColumnHeight;
            // The header height is the fallback step when the top row reports zero height.
            if (item.Bounds.Height > 0)
                incr = item.Bounds.Height;
            y = mColumnHeight + incr / 2;
            while (((item = (GenericTreeListViewItem)(this.HitTest(10, y).Item)) != null))
            {
                y = y + incr;
                items.Add(item);
            }


            GC.KeepAlive(this);
            return items;
        }

        /// <summary>
        /// Events are wired according to mHasCheckBox at the moment of adding, so changing
        /// CheckBoxes later does not rewire rows already added. A null item is ignored.
        /// </summary>
        public void Add(GenericTreeListViewItem item)
        {
            if (item != null)
            {
                if (mHasCheckBox)
                {
                    item.CheckBoxCheckStateChanged += new EventHandler(this.OnItemCheckBoxCheckStateChanged);
                    item.CheckBoxClicked += new EventHandler(this.OnItemCheckBoxClicked);
                    item.ItemCheckBox.EnabledChanged += new EventHandler(this.OnItemCheckBoxEnabledChanged);
                }

                item.ItemExpanded += new EventHandler(this.OnItemExpanded);
                item.ItemCollapsed += new EventHandler(this.OnItemCollapsed);

                this.Items.Add(item);

                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Does nothing for null or for rows not currently in Items. The unhooking mirrors what Add
        /// subscribed.
        /// </summary>
        public void Remove(GenericTreeListViewItem item)
        {
            if (item != null)
            {
                if (this.Items.Contains(item))
                {
                    if (mHasCheckBox)
                    {
                        item.CheckBoxCheckStateChanged -= new EventHandler(this.OnItemCheckBoxCheckStateChanged);
                        item.CheckBoxClicked -= new EventHandler(this.OnItemCheckBoxClicked);
                        item.ItemCheckBox.EnabledChanged -= new EventHandler(OnItemCheckBoxEnabledChanged);
                    }

                    item.ItemExpanded -= new EventHandler(this.OnItemExpanded);
                    item.ItemCollapsed -= new EventHandler(this.OnItemCollapsed);

                    this.Items.Remove(item);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The rows are copied before Items is emptied, so each root (Level 0) can then have its
        /// own Clear called after the view no longer holds it.
        /// </summary>
        public new void Clear()
        {
            ArrayList tmpList = new ArrayList();
            for (int index = 0; index < this.Items.Count; index++)
            {
                tmpList.Add(this.Items[index]);
            }
            this.Items.Clear();

            for (int index = 0; index < tmpList.Count; index++)
            {
                GenericTreeListViewItem parentItem = (GenericTreeListViewItem)tmpList[index];
                if (parentItem != null && parentItem.Level == 0)
                    parentItem.Clear();
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// There is no multi-column viewEx, so there is no use calculating each
        /// column size for all the items. Easier to calculate once.
        /// </summary>
        /// <param name="clmHeader"></param>
        /// <returns></returns>
        public int GetWidestSize(ColumnHeader clmHeader)
        {
            // Width is the depth times mOneIndentWidth plus ContentWidth. For example, with an
            // indent of 16, a row two levels deep with content width 120 gives 32 + 120 = 152.
            int size, maxSize, j;

            // Returns -1 for a null header or one owned by another list view, and also when there
            // are no items. Any column of this view yields the same result.
            if ((clmHeader == null) || (clmHeader.ListView != this))
                return -1;

            GenericTreeListViewItem parentItem;
            size = 0;
            maxSize = -1;

            // skip the indentation! They are the same.
            for (j = 0; j < this.Items.Count; j++)
            {
                GenericTreeListViewItem item = (GenericTreeListViewItem)this.Items[j];
                // add the indentation of the item
                parentItem = item.Parent;
                if ((parentItem != null))
                {
                    do
                    {
                        size = size + mOneIndentWidth;
                        parentItem = parentItem.Parent;
                    } while ((parentItem != null));
                }
                // add the item image and text width
                size = size + item.ContentWidth;
                maxSize = Math.Max(maxSize, size);
                // Resets the running width so each row is measured from zero.
                size = 0;
            }

            GC.KeepAlive(this);
            return maxSize;
        }
        #endregion Methods

        #region Raise events
        /// <summary>
        /// Each raise method invokes its event only when it has subscribers, passing the original
        /// sender and arguments through.
        /// </summary>
        protected void raise_ItemTextClicked(object value0, ItemClickEventArgs value1)
        {
            if (ItemTextClicked != null)
                ItemTextClicked(value0, value1);
        }

        protected void raise_ItemIconClicked(object value0, ItemClickEventArgs value1)
        {
            if (ItemIconClicked != null)
                ItemIconClicked(value0, value1);
        }

        protected void raise_ItemTextDoubleClicked(object value0, ItemClickEventArgs value1)
        {
            if (ItemTextDoubleClicked != null)
                ItemTextDoubleClicked(value0, value1);
        }

        protected void raise_ItemIconDoubleClicked(object value0, ItemClickEventArgs value1)
        {
            if (ItemIconDoubleClicked != null)
                ItemIconDoubleClicked(value0, value1);
        }

        protected void raise_ItemCheckBoxChecked(object value0, EventArgs value1)
        {
            if (ItemCheckBoxChecked != null)
                ItemCheckBoxChecked(value0, value1);
        }

        protected void raise_ItemExpanded(object value0, EventArgs value1)
        {
            if (ItemExpanded != null)
                ItemExpanded(value0, value1);
        }

        protected void raise_ItemCollapsed(object value0, EventArgs value1)
        {
            if (ItemCollapsed != null)
                ItemCollapsed(value0, value1);
        }

        #endregion Raise events

        #region EventHandlers

        /// <summary>
        /// Repaints a row's cells outside the normal paint cycle. It builds
        /// DrawListViewSubItemEventArgs in the Default state and sends them through OnDrawSubItem,
        /// so the normal sub-item draw handler does the painting. Cells beyond the column count are
        /// skipped.
        /// </summary>
        protected virtual void DrawSubItems(GenericTreeListViewItem item, Graphics g)
        {
            if ((g == null) || (item == null))
                return;

            int maxColumns = Columns.Count;
            int numSubItems = Math.Min(item.SubItems.Count, maxColumns);
            for (int j = 0; j < numSubItems; j++)
            {
                Rectangle subItemRect = item.SubItems[j].Bounds;
                var states = ListViewItemStates.Default;
                DrawListViewSubItemEventArgs eventArgs = new DrawListViewSubItemEventArgs(g, subItemRect, item, item.SubItems[j], item.Index, j, Columns[j], states);
                OnDrawSubItem(eventArgs);
            }
        }

        protected virtual void OnItemTextClicked(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Toggles expansion. BeginUpdate and EndUpdate hold back redraw while child rows change,
        /// then Invalidate and Update force an immediate full repaint of the owner-drawn rows.
        /// </summary>
        protected virtual void OnItemIconClicked(object sender, ItemClickEventArgs e)
        {

            BeginUpdate();
            if (e.Item.IsExpanded)
            {
                e.Item.Collapse();
            }
            else
            {
                e.Item.Expand();
            }
            EndUpdate();
            Invalidate();
            Update();
        }

        protected virtual void OnItemTextDoubleClicked(object sender, ItemClickEventArgs e)
        {
            BeginUpdate();
            if (e.Item.IsExpanded)
            {
                e.Item.Collapse();
            }
            else
            {
                e.Item.Expand();
            }
            EndUpdate();
            Invalidate();
            Update();
        }

        protected virtual void OnItemIconDoubleClicked(object sender, ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Cascades the new state down to the children and then up to the parents, and only then
        /// raises ItemCheckBoxChecked, so subscribers see the tree already consistent.
        /// </summary>
        protected virtual void OnItemCheckBoxCheckStateChanged(object sender, EventArgs e)
        {
            GenericTreeListViewItem item = (GenericTreeListViewItem)sender;
            if (item != null)
            {
                item.UpdateChildrenCheckStates();
                item.UpdateParentCheckStates();

                raise_ItemCheckBoxChecked(sender, e);
            }
        }

        /// <summary>
        /// Applies only when Shift is the sole modifier. Every enabled selected row takes the
        /// clicked box's new state, where anything other than Unchecked counts as checked. Rows
        /// whose parent is also selected are skipped, since the parent is set in the same pass.
        /// </summary>
        protected virtual void OnItemCheckBoxClicked(object sender, EventArgs e)
        {
            GenericTreeListViewItem item = (GenericTreeListViewItem)sender;

            if (ModifierKeys == Keys.Shift)
            {
                foreach (GenericTreeListViewItem selectItem in this.SelectedItems)
                {
                    if ((selectItem.Parent != null) && (selectItem.Parent.Selected == true))
                        continue;
                    if (selectItem.Enabled)
                        selectItem.Checked = item.ItemCheckBox.CheckState == CheckState.Unchecked ? false : true;
                }
            }
            GC.KeepAlive(this);
        }

        protected virtual void OnItemCheckBoxEnabledChanged(object sender, EventArgs e)
        {
            // Finds the row that owns the sender check box by a linear scan of Items, so only rows
            // currently listed can be matched.
            CheckBox itemCheckBox = (CheckBox)sender;
            GenericTreeListViewItem item = null;
            foreach (GenericTreeListViewItem node in this.Items)
            {
                if (node == null)
                    continue;

                if (node.ItemCheckBox == itemCheckBox)
                {
                    item = node;
                    break;
                }
            }

            if (item != null)
            {
                bool checkStatus = false;
                // The parent is enabled exactly when at least one child check box is enabled, and
                // this is re-evaluated only while the parent is expanded. For example, if two of
                // three children are disabled and the third is now disabled, checkStatus stays
                // false and the parent is disabled.
                if (item.Parent != null && ((GenericTreeListViewItem)item.Parent).IsExpanded)
                {
                    foreach (GenericTreeListViewItem child in ((GenericTreeListViewItem)item.Parent).Children)
                    {
                        if (child.ItemCheckBox.Enabled)
                        {
                            checkStatus = true;
                            break;
                        }
                    }
                    ((GenericTreeListViewItem)item.Parent).ItemCheckBox.Enabled = checkStatus;
                    ((GenericTreeListViewItem)item.Parent).Enabled = checkStatus;
                }
            }


            GC.KeepAlive(this);
        }

        protected virtual void OnItemExpanded(object sender, EventArgs e)
        {
            raise_ItemExpanded(sender, e);
        }

        protected virtual void OnItemCollapsed(object sender, EventArgs e)
        {
            raise_ItemCollapsed(sender, e);
        }

        /// <summary>
        /// Paints the hover highlight directly with CreateGraphics, and only when the row under the
        /// pointer differs from the one already highlighted. Leaving every row restores the old
        /// highlight.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int x;
            int y;
            GenericTreeListViewItem hoveredTreeItem;
            Graphics hoveredItemGraphics;

            y = e.Y;
            x = e.X;
            // Find new item to highlight
            hoveredTreeItem = (GenericTreeListViewItem)this.GetItemAt(x, y);
            mHoveringItem = hoveredTreeItem;

            // Restore hovered item to normal background
            if (hoveredTreeItem == null)
            {
                RestoreHoveredItem();
                return;
            }

            // Set the hovered style if we are over an item
            GenericTreeListViewItem existingItem = mHoveredItem;
            if ((existingItem == null) || hoveredTreeItem != existingItem)
            {
                // ValidRect is a boxed Rectangle. When it is null the row has no drawable area, so
                // nothing is painted and mHoveredItem is left unchanged.
                ValueType possibleItem = hoveredTreeItem.ValidRect;
                if (possibleItem == null)
                {
                    GC.KeepAlive(this);
                    return;
                }

                hoveredItemGraphics = CreateGraphics();

                Color endColor = Color.FromArgb(227, 237, 243);
                Color startColor = Color.FromArgb(209, 235, 250);
                Brush hoverBrush = new LinearGradientBrush((Rectangle)possibleItem, startColor, endColor, LinearGradientMode.Vertical);
                // Selected rows use the fixed selection brush instead of the gradient, so hovering
                // keeps them looking selected.
                if (hoveredTreeItem.Selected)
                    hoverBrush = mSelectBackBrush;

                hoveredItemGraphics.FillRectangle(hoverBrush, (Rectangle)possibleItem);

                //If the item have get the focus, we redraw the focus rectangle again
                if (hoveredTreeItem.Focused)
                {
                    Color BackColor = hoveredTreeItem.BackColor;
                    Color ForeColor = hoveredTreeItem.ForeColor;
                    ControlPaint.DrawFocusRectangle(hoveredItemGraphics, (Rectangle)possibleItem, ForeColor, BackColor);
                }


                // The cell text is redrawn on top of the fill, because the fill covers the whole
                // row area.
                DrawSubItems(hoveredTreeItem, hoveredItemGraphics);

                // Restore previous hovered item.
                RestoreHoveredItem();

                mHoveredItem = hoveredTreeItem;

                if (hoveredItemGraphics != null)
                    hoveredItemGraphics.Dispose();

                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// The full repaint after leaving, scrolling or resizing clears any hover paint left on the
        /// screen outside the normal paint cycle.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            RestoreHoveredItem();
            Invalidate();
            Update();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
            Update();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
            Update();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this.SelectedItems.Count > 0)
            {
                var selectedItem = (GenericTreeListViewItem)SelectedItems[SelectedItems.Count - 1];
                switch (e.KeyValue)
                {
                    case 32: // space is pressed
                        if (mHasCheckBox)
                        {
                            // The flag ends up true only when no enabled selected row is
                            // unchecked. Space then unchecks everything; otherwise it checks
                            // everything. For example, with A checked and B unchecked, both become
                            // checked.
                            bool existUncheckItem = true;
                            foreach (GenericTreeListViewItem item in this.SelectedItems)
                            {
                                if (item.Enabled && item.ItemCheckBox.CheckState == CheckState.Unchecked)
                                {
                                    existUncheckItem = false;
                                    break;
                                }
                            }

                            BeginUpdate();
                            foreach (GenericTreeListViewItem selectItem in this.SelectedItems)
                            {
                                // Rows whose parent is also selected are skipped, since the parent
                                // is set in the same pass.
                                if ((selectItem.Parent != null) && selectItem.Parent.Selected == true)
                                    continue;
                                if (selectItem.Enabled)
                                    selectItem.Checked = !existUncheckItem;
                            }
                            EndUpdate();
                        }
                        break;

                    case 37: // left arrow is pressed
                        // Arrow keys act on the last entry of SelectedItems, and only change the
                        // row when it is not already in the target state.
                        if (((GenericTreeListViewItem)selectedItem).IsExpanded)
                        {
                            BeginUpdate();
                            ((GenericTreeListViewItem)selectedItem).Collapse();
                            EndUpdate();
                        }
                        break;

                    case 39: // right arrow is pressed
                        if (!((GenericTreeListViewItem)selectedItem).IsExpanded)
                        {
                            BeginUpdate();
                            ((GenericTreeListViewItem)selectedItem).Expand();
                            EndUpdate();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Passes only the end of a vertical scroll on to OnVerticalScrollEnd, which does nothing
        /// unless overridden.
        /// </summary>
        protected virtual void OnScroll(ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.EndScroll && e.ScrollOrientation == ScrollOrientation.VerticalScroll)
                OnVerticalScrollEnd(e);
        }

        protected virtual void OnVerticalScrollEnd(ScrollEventArgs e)
        {

        }

        #endregion Event Handlers

        /// <summary>
        /// A selected row is just forgotten rather than repainted, so its selection look is not
        /// overwritten with the background colour. Other rows get Bounds filled with the control's
        /// BackColor, then their focus rectangle and cells are redrawn.
        /// </summary>
        protected void RestoreHoveredItem()
        {
            Graphics hoveredItemGraphics;

            if (mHoveredItem != null)
            {
                if (mHoveredItem.Selected == true)
                {
                    mHoveredItem = null;
                    return;
                }

                hoveredItemGraphics = CreateGraphics();

                Brush backGroundBrush = new SolidBrush(BackColor);
                hoveredItemGraphics.FillRectangle(backGroundBrush, (Rectangle)(mHoveredItem.Bounds));

                //If the item have get the focus, we redraw the focus rectangle again
                if (mHoveredItem.Focused)
                {
                    Color BackColor = mHoveredItem.BackColor;
                    Color ForeColor = mHoveredItem.ForeColor;
                    ControlPaint.DrawFocusRectangle(hoveredItemGraphics, (Rectangle)(mHoveredItem.ValidRect), ForeColor, BackColor);
                }

                DrawSubItems(mHoveredItem, hoveredItemGraphics);


                if (hoveredItemGraphics != null)
                    hoveredItemGraphics.Dispose();

                mHoveredItem = null;
            }

        }
        /// <summary>
        /// Returns the row under the pointer from the last mouse move, which may be null.
        /// </summary>
        protected GenericTreeListViewItem GetHoveringItem()
        {
            return mHoveringItem;
        }
    }
}
