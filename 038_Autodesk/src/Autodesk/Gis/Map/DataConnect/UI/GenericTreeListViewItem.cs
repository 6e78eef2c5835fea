using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	/// <summary>
	/// A list-view row that also keeps its own child list, parent and depth, so a flat ListView can
	/// show a tree; hidden descendants stay in mChildren while their rows are taken off the list.
	/// </summary>
	public class GenericTreeListViewItem : System.Windows.Forms.ListViewItem
	{
		public event System.EventHandler CheckBoxCheckStateChanged;
		public event System.EventHandler CheckBoxClicked;
		public event System.EventHandler ItemExpanded;
		public event System.EventHandler ItemCollapsed;

        public GenericTreeListViewItem(string text) : base(text) {
			InitializeComponent();
		}

		public GenericTreeListViewItem():base() {
			InitializeComponent();
		}

		private void	InitializeComponent()
		{
			mLevel    = 0;
			mIndent   = 0;
			mCheckBox = null;
			mEnabled = true;
			mIsExpanded = true;
			mCheckBoxBeforeIcon = true;

			mChildren  = new ArrayList();
			mParent    = null;

			Rectangle rect = Bounds;
			mHeight = rect.Height;

			mVisible = true;

		}

		public int Level {
			get {
				return mLevel;
			}
		}
		
		public bool Enabled {
			get {
				return mEnabled;
			}
			set {
				mEnabled = value;
			}
		}

		public bool Checked {
			get {
				// Reading this on a row not yet in a list, or in a list with checkboxes turned
				// off, gives false without creating the checkbox.
				if(base.ListView != null && ((GenericTreeListView) base.ListView).CheckBoxes)
					return (ItemCheckBox.CheckState == CheckState.Checked);
				else
					return false;
			}
			set {
				ItemCheckBox.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		public int Indent {
			get {
				return mIndent;
			}
			set {
				mIndent = value;
			}
		}

		public CheckBox ItemCheckBox {
			get {
				// The checkbox is built on first use and starts hidden; Expand shows it and
				// Collapse hides it again.
				if(mCheckBox == null) {
					mCheckBox = new GenericTreeListViewItemCheckBox();

					// the sequence here matters
					mCheckBox.CheckStateChanged  += new EventHandler(OnCheckBoxCheckStateChanged);
					mCheckBox.Click              += new EventHandler(OnCheckBoxClicked);
					mCheckBox.Visible             = false;
				}
				return mCheckBox;
			}
		}
		
		public bool IsExpanded {
			get {
				// A node with no children always reports collapsed, so a node that has just lost
				// its last child reads as collapsed.
				if(mChildren != null && mChildren.Count == 0)
					mIsExpanded = false;
				return mIsExpanded;
			}
	    }

        public bool HasIcon
        {
            get
            {
                if (base.ImageIndex == -1 && base.ImageKey == "")
                    return false;

                return true;
            }
        }
		
		public bool CheckBoxBeforeIcon {
			get {
				return mCheckBoxBeforeIcon;
			}
			set {
				mCheckBoxBeforeIcon = value;
			}
		}

		public GenericTreeListViewItem Parent {
			get {
				return mParent;
			}
			set {
				mParent = value;
			}
		}

		public ArrayList Children {
			get {
				return mChildren;
			}
		}
		
		public System.ValueType ItemTextRect {
			get {
				return mTextRect;
			}
			set {
				mTextRect = value;
			}
		}
		
		public System.ValueType IconRect {
			get {
				return mIconRect;
			}
			set {
				mIconRect = value;
			}
		}
		
		public System.ValueType CheckBoxRect {
			get {
				return mCheckBoxRect;
			}
			set {
				mCheckBoxRect = value;
			}
		}

		public System.ValueType ValidRect {
			get {
				return mValidRect;
			}
			set {
				mValidRect = value;
			}
		}
		
		public int Height {
			set {
				mHeight = value;
			}
		}

		public bool Visible {
			get {
				return mVisible;
			}
			set {
				mVisible = value;
			}
		}
	
		public void Add(GenericTreeListViewItem item)
		{
			if(item != null) {
				// add it locally to our tree
				mChildren.Add(item);
				item.Parent = this;
				// Only the new child's level is set here; its own children keep the levels they
				// had before.
				item.mLevel = this.Level + 1;

				// This cast assumes the row already sits in a GenericTreeListView; calling Add on
				// a detached row fails here.
				GenericTreeListView control = (GenericTreeListView) base.ListView;

				// all children are added to the underlying ListView. we don't 
				// actually 'remove' them (thats visual), they just dont get 
				// drawn on the list anymore
				if(IsExpanded)
					control.Add(item);
			}
		}
			
		public void Remove(GenericTreeListViewItem item)
		{
			if(item != null) {

				// remove from the children list
				mChildren.Remove(item);

				// make the parent a parent...
				item.Parent = null;

				// top level node again
				item.mLevel = 0;

				// remove it...
				((GenericTreeListView) base.ListView).Remove(item);
			}
		}

		public void Expand()
		{
			if(mChildren != null && mChildren.Count > 0) {
				// Children go in straight after this row, and an expanded child's own rows
				// follow it before the next sibling.
				int index = this.Index;
				int i;
				GenericTreeListViewItem child;

				for(i = mChildren.Count - 1; i >= 0; i--) {

					child = (GenericTreeListViewItem) mChildren[i];
					// Children go in last first, each straight after this row, so an expanded
					// child's own rows sit between it and the later siblings.
					ListView.Items.Insert(index + 1, child);
					child.ItemCheckBox.Visible = true;

					if(child.IsExpanded) {
						// recursion
						child.Expand();
					}
				}
				// The flag is set only once the rows are in, and an empty node never becomes
				// expanded.
				mIsExpanded = true;

				if(ItemExpanded != null)
					ItemExpanded(this, null);
			}
		}

		public void Collapse()
		{
			if(mChildren != null && mChildren.Count > 0) {

				GenericTreeListViewItem child;
				for(int i = 0; i < mChildren.Count; i++) {
					child = (GenericTreeListViewItem) mChildren[i];

					// collapse down if required
					if(child.IsExpanded)
						child.Collapse();

					// remove from the underlying ctrl
					if(ListView != null)
						ListView.Items.Remove(child);

					// we don't want the the control drawing these checkboxes 
					// for nodes that are not on the underlying ctrl's list.
					if(child.ItemCheckBox != null)
						child.ItemCheckBox.Visible = false;
				}
				mIsExpanded = false;
				if(ItemCollapsed != null)
					ItemCollapsed(this, null);
			}
		}

		public void Clear()
		{
			if (mCheckBox != null) {
				// remove delegate before visible to keep it from firing again
				mCheckBox.CheckStateChanged -= new EventHandler(OnCheckBoxCheckStateChanged);
				mCheckBox.Click             -= new EventHandler (OnCheckBoxClicked);
				mCheckBox.Visible = false;
				mCheckBox = null;
			}

			ArrayList childArray;
			if (mChildren != null)
			{
				//Need to create new array, otherwise it has reference to the original.

				childArray = new ArrayList();

				// The children are copied and mChildren is set to null before the recursion, so
				// Children reads null after Clear.
				for (int i = 0; (i < mChildren.Count); i++)
					childArray.Add(mChildren[i]);
				
				mChildren.Clear();
				mChildren = null;

				for (int i = 0; (i < childArray.Count); i++)
				{
					GenericTreeListViewItem item = (GenericTreeListViewItem)childArray[i];
					if (item != null)
						item.Clear();
				}
			}
		}

		public virtual void UpdateChildrenCheckStates()
		{
			// Only children that are enabled and not already in the target state get changed, so
			// disabled children keep their state.
			if(ItemCheckBox.CheckState == CheckState.Checked)
				CheckChildrenItems();
			else if (ItemCheckBox.CheckState == CheckState.Unchecked && Children != null) {
				GenericTreeListViewItem child;
				for(int i = 0; i < Children.Count; i++) {
					child = (GenericTreeListViewItem) Children[i];

					if(child != null && child.Enabled &&
					   child.ItemCheckBox.CheckState != CheckState.Unchecked) {
					   child.ItemCheckBox.CheckState = CheckState.Unchecked;
					}
				}
			}
		}

		/// <summary>
		/// Sets the parent's box from its enabled children: checked when all are, unchecked when none is,
		/// indeterminate otherwise.
		/// </summary>
		public virtual void UpdateParentCheckStates()
		{
			GenericTreeListViewItem parent = Parent;
			if (parent == null || parent.Children == null)
				return;
			int enabled = 0, checkedCount = 0, indeterminate = 0;
			foreach (GenericTreeListViewItem child in parent.Children) {
				if (child == null || !child.Enabled)
					continue;
				enabled++;
				if (child.ItemCheckBox.CheckState == CheckState.Checked)
					checkedCount++;
				else if (child.ItemCheckBox.CheckState == CheckState.Indeterminate)
					indeterminate++;
			}
			if (enabled == 0)
				return;
			CheckState state = checkedCount == enabled ? CheckState.Checked
				: (checkedCount == 0 && indeterminate == 0 ? CheckState.Unchecked : CheckState.Indeterminate);
			// The list's check handler carries the change on to the parent's parent.
			parent.ItemCheckBox.CheckState = state;
		}

		/// <summary>The width of the icon, when there is one, and of the text in the list's font.</summary>
		public int ContentWidth {
			get {
				int width = HasIcon && ListView?.SmallImageList != null ? ListView.SmallImageList.ImageSize.Width : 0;
				return width + TextRenderer.MeasureText(Text, ListView?.Font ?? Control.DefaultFont).Width;
			}
		}

		//private
		private int 					mLevel;
		private int                     mIndent;
		private CheckBox                mCheckBox;
		private ArrayList               mChildren;
		private GenericTreeListViewItem mParent;
		private System.ValueType        mTextRect;
		private System.ValueType        mIconRect;
		private System.ValueType        mCheckBoxRect;
		private System.ValueType        mValidRect;
		private int                     mHeight;
		private bool                    mEnabled;
		private bool                    mIsExpanded;
		private bool		            mCheckBoxBeforeIcon;
		private bool					mVisible;

		class GenericTreeListViewItemCheckBox : System.Windows.Forms.CheckBox {

			/// <summary>
			/// Mouse-up raises Click at once, whatever the button and wherever the pointer is, so
			/// CheckBoxClicked fires for each release.
			/// </summary>
			protected override void OnMouseUp(MouseEventArgs e) {
				OnClick(EventArgs.Empty);
			}
		}
		protected virtual void OnCheckBoxCheckStateChanged(object sender, EventArgs e) {
			if (CheckBoxCheckStateChanged != null) CheckBoxCheckStateChanged(this, e);
		}
		protected virtual void OnCheckBoxClicked(object sender, EventArgs e) {
			if (CheckBoxClicked != null) CheckBoxClicked(this, e);
		}
		protected virtual void CheckChildrenItems() {
			if(Children != null) {
				GenericTreeListViewItem child;
				for(int i = 0; i < Children.Count; i++) {
					child = (GenericTreeListViewItem) Children[i];

					if(child != null && child.Enabled &&
					   child.ItemCheckBox.CheckState != CheckState.Checked) {
					   child.ItemCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
					}
				}
			}
		}
	}
}
