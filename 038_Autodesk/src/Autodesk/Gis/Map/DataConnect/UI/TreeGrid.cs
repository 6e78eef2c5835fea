/*
 * Shows a hierarchy of TreeGridNode items as a flat, owner-drawn list whose rows are indented by
 * depth, with an expand glyph and a checkbox glyph on each row. AddRoot walks a node and its
 * descendants into Items. The mouse and keyboard handlers then turn clicks, double-clicks, the
 * space bar and the arrow keys into Expand, Collapse or CheckNode calls on the nodes. Every check
 * toggle raises OnCheckedStatusChanged after CheckNode has run, so handlers see the new state.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	public class TreeGrid : WMSListView
    {
		public TreeGridNode Root;
        
        /// <summary>
        /// Starts at -1; it is only stored and returned through ColorColumnIndex.
        /// </summary>
        private int _colorColumnIndex = -1;

		public delegate void CheckedStatusChanged(object sender, TreeGridNode e);
		public event CheckedStatusChanged OnCheckedStatusChanged;

		public TreeGrid()
            : base()
		{
            Root = new TreeGridNode();
            this.OwnerDraw = true;
            this.DoubleBuffered = true;
		}

		/// <summary>
		/// Wraps StateImageList, so a node's StateImageIndex picks its expand/collapse glyph;
		/// CheckBoxImageList below wraps SmallImageList, so ImageIndex picks the checkbox glyph.
		/// </summary>
		public ImageList TreeImageList
		{
			get { return StateImageList; }
			set { StateImageList = value; }
		}

		public ImageList CheckBoxImageList
		{
			get { return SmallImageList; }
			set { SmallImageList = value; }
        }

        public int ColorColumnIndex
        {
            get
            {
                return _colorColumnIndex;
            }
            set
            {
                _colorColumnIndex = value;
            }
        }

		/// <summary>
		/// Adds the node and then its subtree in pre-order, so each child row follows its parent in
		/// Items. Example: A with children B (child C) and D gives rows A, B, C, D. A null argument
		/// adds nothing.
		/// </summary>
		public void AddRoot(TreeGridNode root)
		{
			if (root == null)
				return;

			if (root.IsCheckBoxDisabled)
			{
				root.ImageIndex = 2; // No-Check Box image
			}
			else
			{
				root.ImageIndex = 0; // Checked Box image
			}

            // if leaf show both tree and checkbox
            if (root.Children.Count > 0)
            {
                // expand tree image
                root.StateImageIndex = 1;
            }

            
			// Indentation comes from the node's depth, which gives the tree look in a flat list.
			root.IndentCount = root.Level;
			Items.Add(root);

			// Recursion applies the same image and indent rules at every depth.
			foreach (TreeGridNode child in root.Children)
				AddRoot(child);
		}

		public void ClearRoot()
		{
            Root = new TreeGridNode();
            CheckedNodes.Clear();
		}

		/// <summary>
		/// Rebuilt on every access by scanning all of Items, so the list is a snapshot and changing
		/// it does not change any node.
		/// </summary>
		public List<TreeGridNode> CheckedNodes
		{
			get
			{
				List<TreeGridNode> CheckList = new List<TreeGridNode>();
				foreach (TreeGridNode item in Items)
				{
					if (item.IsChecked)
						CheckList.Add(item);
				}
				return CheckList;
			}
		}
        
        /// <summary>
        /// Reorders a group's items by their ListView Index. It copies them out, sorts the copy,
        /// detaches each from the group and adds them back in sorted order.
        /// </summary>
        public static void SortGroupItemsByIndex(ListViewGroup group)
        {
            int i;
            ListViewItem[] items = new ListViewItem[group.Items.Count];

            for (i = 0; i < group.Items.Count; ++i)
            {
                ListViewItem lvItem = group.Items[i];
                items[i] = lvItem;
            }

            // Array.Sort calls only Compare, which orders the items by ascending Index.
            Array.Sort(items, new ListViewItemIndexComparer());

            // Setting Group to null may already drop the item from the collection, so the count is
            // checked again before RemoveAt.
            while(group.Items.Count > 0) 
            {
                group.Items[0].Group = null;
                if (group.Items.Count > 0)
                    group.Items.RemoveAt(0);				
            } 
			
            for (i = 0; i < items.Length; ++i)
                group.Items.Add(items[i]);
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			ListViewHitTestInfo info = HitTest(e.X, e.Y);
			if (info.Item == null)
				return;

			// Assumes every row in this list is a TreeGridNode.
			TreeGridNode node = (TreeGridNode)info.Item;

            // Hits on later columns return here without calling the base handler.
            if (info.Item.SubItems[0] != info.SubItem)
            {
                return; // only first column expand/collapse
            }


			if (info.Location == ListViewHitTestLocations.StateImage)
			{
				if (node.IsCollapsed)
					node.Expand();
				else
					node.Collapse();

				// Moves focus to the toggled row so the arrow keys then act on it.
				info.Item.Focused = true;
			}
			else if (info.Location == ListViewHitTestLocations.Image)
			{
				if (!node.IsCheckBoxDisabled)
				{
					node.CheckNode(!node.IsChecked);
					// Raised only after CheckNode, and never for nodes whose checkbox is disabled.
					OnCheckedStatusChanged?.Invoke(this, (TreeGridNode)info.Item);
				}
			}

			base.OnMouseDown(e);
		}

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this.SelectedItems.Count > 0)
            {
                // The arrow keys act only on the last selected node. The space bar instead toggles
                // every selected node and raises one event per node.
                TreeGridNode node = (TreeGridNode)this.SelectedItems[this.SelectedItems.Count - 1];

                switch (e.KeyValue)
                {
                    case 32: // space bar
                        {
                            foreach (ListViewItem node1 in this.SelectedItems)
                            {
                                TreeGridNode node2 = (TreeGridNode)node1;

                                node2.CheckNode(!node2.IsChecked);
                                OnCheckedStatusChanged?.Invoke(this, (TreeGridNode)node1);
                            }
                        }
                        break;
                    case 37: // left arrow key
                        node.Collapse();
                        break;
                    case 39: // right arrow key
                        node.Expand();
                        break;

                }
            }
        }

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			ListViewHitTestInfo info = HitTest(e.X, e.Y);
			// Double-clicking the expand glyph is ignored here, so it does not also toggle the
			// checkbox.
			if (info.Location == ListViewHitTestLocations.StateImage)
				return;

			TreeGridNode node = (TreeGridNode)info.Item;

			if (e.Button == MouseButtons.Left)
			{
				if (!node.IsCheckBoxDisabled)
				{
					node.CheckNode(!node.IsChecked);
					OnCheckedStatusChanged?.Invoke(this, (TreeGridNode)info.Item);
				}
			}

			base.OnMouseDoubleClick(e);
		}
    }
}
