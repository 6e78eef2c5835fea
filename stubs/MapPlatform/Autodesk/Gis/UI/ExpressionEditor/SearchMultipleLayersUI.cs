// Stand-in for the map platform's filter dialog of several classes: a list of the context's classes (the "Layers" column, each item tagged with its class) and their filters, the selected one edited in a box below.
using System.Windows.Forms;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class SearchMultipleLayersUI : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly TextBox filterBox = new TextBox { Dock = DockStyle.Bottom };

        public SearchMultipleLayersUI(EvaluatorContextBase context)
        {
            list.Columns.Add("Layers");
            list.Columns.Add("Filter");
            foreach (ExtendedFdoClass extendedClass in context.ExtendedFdoClasses)
                list.Items.Add(new ListViewItem(new[] { extendedClass.FdoClass.Name, extendedClass.FilterValue }) { Tag = extendedClass });
            list.SelectedIndexChanged += (sender, e) => filterBox.Text = Selected?.FilterValue ?? string.Empty;
            filterBox.TextChanged += (sender, e) =>
            {
                if (Selected == null) return;
                Selected.FilterValue = filterBox.Text;
                list.SelectedItems[0].SubItems[1].Text = filterBox.Text;
            };
            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { list, filterBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private ExtendedFdoClass Selected => list.SelectedItems.Count == 0 ? null : list.SelectedItems[0].Tag as ExtendedFdoClass;
    }
}
