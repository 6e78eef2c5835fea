using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// A combo box whose drop-down is a tree; choosing a node puts its full path into the text.
    /// </summary>
    public class ComboBoxTree : UserControl
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Button _button = new Button { Dock = DockStyle.Right, Width = 18, TabStop = false };
        private readonly TreeView _tree = new TreeView { BorderStyle = BorderStyle.None };
        private readonly ToolStripDropDown _dropDown = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty };
        private bool _expanded;

        public ComboBoxTree()
        {
            Controls.Add(_textBox);
            Controls.Add(_button);
            Height = _textBox.Height;
            // The arrow beside the text drops the tree down, as a click on the control does.
            _button.Click += (sender, e) => Expanded = !Expanded;
            _button.Paint += (sender, e) => ControlPaint.DrawComboButton(e.Graphics, _button.ClientRectangle, _button.Enabled ? ButtonState.Normal : ButtonState.Inactive);
            _textBox.TextChanged += (sender, e) => OnTextChanged(e);
            _tree.AfterSelect += (sender, e) => TreeViewNodeSelect(sender, e);
            _dropDown.Items.Add(new ToolStripControlHost(_tree) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
            _dropDown.Closed += (sender, e) => Expanded = false;
        }

        public event EventHandler DropDown;

        public event EventHandler DropDownClosed;

        public TreeView Tree => _tree;

        public TreeNode SelectedNode => _tree.SelectedNode;

        /// <summary>The drop-down is as wide as the control.</summary>
        public bool SameWidth { get; set; } = true;

        public bool Resizable { get; set; }

        public int DropDownHeight { get; set; } = 150;

        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        /// <summary>True while the tree drops down; setting true raises DropDown, then shows the tree.</summary>
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value == _expanded) return;
                _expanded = value;
                if (value)
                {
                    OnDropDown(EventArgs.Empty);
                    var size = new Size(SameWidth ? Width : Math.Max(Width, _tree.PreferredSize.Width), DropDownHeight);
                    _dropDown.Items[0].Size = size;
                    _dropDown.Size = size;
                    if (IsHandleCreated)
                    {
                        _dropDown.Show(this, new Point(0, Height));
                        // Mono's host leaves the tree above the drop-down's top; it belongs at its corner.
                        _tree.Location = Point.Empty;
                    }
                }
                else
                {
                    _dropDown.Close();
                    DropDownClosed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void OnDropDown(EventArgs e)
        {
            DropDown?.Invoke(this, e);
        }

        /// <summary>A chosen node's path becomes the text and the tree closes.</summary>
        protected virtual void TreeViewNodeSelect(object sender, TreeViewEventArgs e)
        {
            Text = e.Node.FullPath;
            Expanded = false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Expanded = !Expanded;
        }
    }
}
