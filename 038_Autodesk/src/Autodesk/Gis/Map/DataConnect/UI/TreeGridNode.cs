/*
 * Represents one row of a tree shown in a flat ListView that must be a TreeGrid, since Expand and
 * Collapse cast ListView to it. Each node holds its subtree in Children. Expanding inserts the
 * visible descendants into the list directly after the node in depth-first order; collapsing
 * removes them. Nodes start expanded. Each node keeps its own IsCollapsed flag, so re-expanding a
 * parent restores the nested expansions that were open before.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class TreeGridNode : ListViewItem
    {
        public enum CheckStatus { UnChecked, Checked, Disabled };
        public enum NodeStatus { Collapsed, Expanded };
        public List<TreeGridNode> Children;
        private int _Level;
        private bool _IsCollapsed;
        private bool _IsChecked;
        private bool _IsCheckBoxDisabled;
        Color _ColorSubItemValue;

        public TreeGridNode()
        {
            this.Children = new List<TreeGridNode>();
            this.IsChecked = false;
        }

        /// <summary>
        /// Ignored when the checkbox is disabled. Otherwise it sets the flag and shows image 1 for
        /// checked or 0 for unchecked.
        /// </summary>
        public void CheckNode(bool value)
        {
            if (!(IsCheckBoxDisabled))
            {
                this.IsChecked = value;
                if (value)
                    this.ImageIndex = 1;
                else
                    this.ImageIndex = 0;
            }
        }

        // Collapse All Children
        public void Collapse()
        {
            // Each child's descendants are removed before the child itself, and the children keep
            // their own collapsed flags.
            if (!(this.IsCollapsed))
            {
                foreach (TreeGridNode child in Children)
                {
                    TreeGrid t = (TreeGrid)this.ListView;
                    child._CollapseInternal();
                    t.Items.Remove(child);
                }
                this.IsCollapsed = true;
                this._setTreeNodeStatus();
            }
        }

        // Expand All Children
        public void Expand()
        {
            if (this.IsCollapsed)
            {
                // Tracks the last row inserted so far, so each sibling lands after the whole
                // expanded subtree of the sibling before it. For A with children B (expanded,
                // holding C) and D, the rows become A, B, C, D.
                TreeGridNode tempTreeGrid = this;
                TreeGrid t = (TreeGrid)this.ListView;
                foreach (TreeGridNode child in Children)
                {
                    // Children take the parent's group so they stay listed with it; the group is
                    // then re-sorted by index.
                    child.Group = this.Group;
                    t.Items.Insert(tempTreeGrid.Index + 1, child);
                    tempTreeGrid = child._ExpandInternal();
                }

                TreeGrid.SortGroupItemsByIndex(this.Group);
                EnsureVisible();

                this.IsCollapsed = false;
                this._setTreeNodeStatus();
            }
        }

        // Collapse All Children
        private void _CollapseInternal()
        {
            if (!(this.IsCollapsed))
            {
                foreach (TreeGridNode child in Children)
                {
                    TreeGrid t = (TreeGrid)this.ListView;
                    child.Group = this.Group;
                    child._CollapseInternal();
                    t.Items.Remove(child);
                }
            }
        }

        // Expand All Children
        private TreeGridNode _ExpandInternal()
        {
            // Returns the last row of this node's visible subtree, or the node itself when it is
            // collapsed or has no children.
            TreeGridNode temptreegridnode = this;
            if (!(this.IsCollapsed))
            {
                TreeGridNode tempTreeGrid = this;
                foreach (TreeGridNode child in Children)
                {
                    TreeGrid t = (TreeGrid)this.ListView;
                    child.Group = this.Group;
                    t.Items.Insert(tempTreeGrid.Index + 1, child);
                    tempTreeGrid = child._ExpandInternal();
                    temptreegridnode = tempTreeGrid;
                }
            }
            return temptreegridnode;
        }

        // Apply Images to Expand/Collapse State Image
        private void _setTreeNodeStatus()
        {
            // Only nodes with children get an expand/collapse state image (0 collapsed, 1
            // expanded); leaves are left unchanged.
            if (Children.Count > 0)
            {
                if (this.IsCollapsed)
                    this.StateImageIndex = 0;
                else
                    this.StateImageIndex = 1;
            }
        }

        public int Level
        {
            get
            {
                return this._Level;
            }
            set
            {
                this._Level= value;
            }
        }

        public bool IsCollapsed
        {
            get
            {
                return this._IsCollapsed;
            }
            set
            {
                this._IsCollapsed = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                this._IsChecked = value;
            }
        }

        public bool IsCheckBoxDisabled
        {
            get
            {
                return this._IsCheckBoxDisabled;
            }
            set
            {
                this._IsCheckBoxDisabled = value;
            }
        }

        public Color ColorSubItemValue
        {
            get
            {
                return this._ColorSubItemValue;
            }
            set
            {
                this._ColorSubItemValue = value;
            }
        }
    }
}
