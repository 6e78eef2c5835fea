/*
 * Shows a drop-down tree whose top-level nodes have check boxes, and keeps the box's text matched
 * to the ticked nodes as a delimiter-joined list. Each check change rebuilds the text via GetText.
 * Each time the list opens, SetChecked parses the current text so that typed names tick their
 * nodes. Items, CheckedItems and CheckedCount read only top-level nodes, so child nodes are
 * ignored.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Pairs a text with a checked flag to report nodes; instances are detached copies, not links
    /// to tree nodes.
    /// </summary>
    public class CheckComboBoxItem
    {
        private string m_text;
        private bool m_bChecked;

        public CheckComboBoxItem(string text, bool bChecked)
        {
            this.m_text = text;
            this.m_bChecked = bChecked;
        }

        public bool Checked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public class CheckComboBox : Autodesk.Gis.Map.UI.ComboBoxTree
    {
        private char _delimiter;

        /// <summary>
        /// If InitializeComponent throws, the base control is disposed before the exception leaves
        /// the constructor.
        /// </summary>
        public CheckComboBox()
        {
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, so changing the returned items' Checked or Text leaves
        /// the tree untouched.
        /// </summary>
        public ArrayList Items
        {
            get
            {
                ArrayList items = new ArrayList();
                foreach (TreeNode node in base.Tree.Nodes)
                {
                    CheckComboBoxItem item = new CheckComboBoxItem(node.Text, node.Checked);
                    items.Add(item);
                }
           
                return items;
            }
        }

        public ArrayList CheckedItems
        {
            get
            {
                ArrayList items = new ArrayList();
                foreach (TreeNode node in this.Tree.Nodes)
                {
                    if (node.Checked)
                    {
                        CheckComboBoxItem item = new CheckComboBoxItem(node.Text, true);
                        items.Add(item);
                    }
                }
           
                return items;
            }
        }

        public int CheckedCount
        {
            get
            {
                int count = 0;
                foreach (TreeNode node in base.Tree.Nodes)
                {
                    if (node.Checked)
                    {
                        count = count + 1;
                    }
                }
            
                return count;
            }
        }

        public bool DroppedDown
        {
            get { return this.Expanded; }
            set { this.Expanded = value; }
        }

        public char Delimiter
        {
            get { return this._delimiter; }
            set { this._delimiter = value; }
        }

        public virtual void BeginUpdate()
        {
            base.Tree.BeginUpdate();
        }

        public virtual void EndUpdate()
        {
            base.Tree.EndUpdate();
        }

        public void Clear()
        {
            base.Tree.Nodes.Clear();
        }

        public void AddItem(string text)
        {
            base.Tree.Nodes.Add(text);
        }

        public void AddItem(string text, bool bChecked)
        {
            base.Tree.Nodes.Add(text).Checked = bChecked;
        }

        /// <summary>
        /// Sets every top-level node whose text matches exactly, so duplicates all change; a name
        /// with no node is ignored.
        /// </summary>
        public void SetCheckStatus(string text, bool bChecked)
        {
            foreach (TreeNode node in base.Tree.Nodes)
            {
                if (node.Text == text)
                {
                    node.Checked = bChecked;
                }
            }
        }

        /// <summary>
        /// Only ticks nodes and never clears the others. With delimiter '|', "A | B" splits into "A
        /// " and " B", which are trimmed to "A" and "B"; empty pieces, such as the one from "A||B",
        /// are skipped.
        /// </summary>
        public void SetChecked(string text)
        {
            foreach (string item1 in text.Split(this._delimiter))
            {
                if (item1.Trim().Length != 0)
                {
                    this.SetCheckStatus(item1.Trim(), true);
                }
            }
            
        }

        private void ReleaseResources()
        {
        }

        /// <summary>
        /// Joins the checked texts with the delimiter padded by spaces, and puts no separator after
        /// the last item: checked A, B and C give "A | B | C", one item gives "A" and none give an
        /// empty string.
        /// </summary>
        protected string GetText()
        {
            string text = "";
            ArrayList items = this.CheckedItems;
            int count = items.Count;
            int index = 0;
            if (0 < count)
            {
                int last = count - 1;
                while (true)
                {
                    text = text + ((CheckComboBoxItem)items[index]).Text;
                    if (index < last)
                    {
                        text = text + " ";
                        text = text + Delimiter;
                        text = text + " ";
                    }
                    index = index + 1;
                    if (index >= count)
                    {
                        break;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Sets the default '|' delimiter and hooks AfterCheck, which keeps the text updated
        /// whenever checks change.
        /// </summary>
        protected void InitializeComponent()
        {
            this._delimiter = '|';
            base.SameWidth = true;
            base.Resizable = false;
            base.DropDownHeight = 130;
            base.Tree.CheckBoxes = true;
            base.Tree.AfterCheck += this.CheckComboBox_AfterCheck;
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            // Ticks the nodes named in the current text each time the list opens; nodes absent
            // from the text keep their previous state.
            this.SetChecked(this.Text);
        }

        /// <summary>
        /// Overridden with no body, so selecting a node runs none of the base handling; the text
        /// changes only through check changes.
        /// </summary>
        protected override void TreeViewNodeSelect(object sender, TreeViewEventArgs e)
        {
        }

        protected void CheckComboBox_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Runs for each node whose check changes, including nodes set by SetChecked, and
            // rewrites the whole text each time.
            this.Text = this.GetText();
        }

        protected override void Dispose(bool disposing)
        {
            // ReleaseResources runs first, and base disposal sits in finally so it still happens
            // if that step throws.
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

  
}
