using System;
using System.Collections;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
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
        /// If InitializeComponent throws, the partly built control is disposed before the exception
        /// leaves the constructor.
        /// </summary>
        public CheckComboBox()
        {
            bool result1 = false;
            try
            {
                this.InitializeComponent();
                result1 = true;
            }
            finally
            {
                if (!result1)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds fresh copies of the top-level nodes, so changing a returned item does not change
        /// the tree.
        /// </summary>
        public ArrayList Items
        {
            get
            {
                ArrayList list1 = new ArrayList();
                foreach (TreeNode item1 in base.Tree.Nodes)
                {
                    CheckComboBoxItem item2 = new CheckComboBoxItem(item1.Text, item1.Checked);
                    list1.Add(item2);
                }
           
                return list1;
            }
        }

        public ArrayList CheckedItems
        {
            get
            {
                ArrayList list1 = new ArrayList();
                foreach (TreeNode item1 in this.Tree.Nodes)
                {
                    if (item1.Checked)
                    {
                        CheckComboBoxItem item2 = new CheckComboBoxItem(item1.Text, true);
                        list1.Add(item2);
                    }
                }
           
                return list1;
            }
        }

        public int CheckedCount
        {
            get
            {
                int num1 = 0;
                foreach (TreeNode item1 in base.Tree.Nodes)
                {
                    if (item1.Checked)
                    {
                        num1 = num1 + 1;
                    }
                }
            
                return num1;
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
        /// Every top-level node with exactly this text is changed, so duplicate entries change
        /// together.
        /// </summary>
        public void SetCheckStatus(string text, bool bChecked)
        {
            foreach (TreeNode item1 in base.Tree.Nodes)
            {
                if (item1.Text == text)
                {
                    item1.Checked = bChecked;
                }
            }
        }

        /// <summary>
        /// This only checks and never unchecks. Pieces are trimmed and blank ones skipped, so "A |
        /// | B" checks A and B. Item text that contains the delimiter cannot be matched.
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
        /// Joins the checked texts in tree order with a space-padded delimiter: A and B checked
        /// with '|' give "A | B", and no checked items give "".
        /// </summary>
        protected string GetText()
        {
            string text1 = "";
            ArrayList list1 = this.CheckedItems;
            int num1 = list1.Count;
            int num2 = 0;
            if (0 < num1)
            {
                int num3 = num1 - 1;
                while (true)
                {
                    text1 = text1 + ((CheckComboBoxItem)list1[num2]).Text;
                    if (num2 < num3)
                    {
                        text1 = text1 + " ";
                        text1 = text1 + Delimiter;
                        text1 = text1 + " ";
                    }
                    num2 = num2 + 1;
                    if (num2 >= num1)
                    {
                        break;
                    }
                }
            }
            return text1;
        }

        /// <summary>
        /// The default delimiter is '|'. Check boxes plus AfterCheck let the tree's checks drive
        /// Text.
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

        /// <summary>
        /// When the list opens, the current Text is applied to the check boxes. Names that match no
        /// item are ignored.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            this.SetChecked(this.Text);
        }

        protected override void TreeViewNodeSelect(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// After every check change, Text is rebuilt from all checked nodes, which replaces
        /// anything typed.
        /// </summary>
        protected void CheckComboBox_AfterCheck(object sender, TreeViewEventArgs e)
        {
            this.Text = this.GetText();
        }

        protected override void Dispose(bool disposing)
        {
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
