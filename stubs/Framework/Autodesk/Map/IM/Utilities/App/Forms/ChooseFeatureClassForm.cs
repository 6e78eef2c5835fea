// Stand-in for the framework's feature class chooser: a dialog listing the classes to pick one from, the default one preselected.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms.Desktop;

namespace Autodesk.Map.IM.Utilities.App.Forms
{
    public class ChooseFeatureClassForm : Form
    {
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, Name = "listFeatureClasses" };
        private readonly Label instruction = new Label { Dock = DockStyle.Top, Name = "labelInstruction" };

        public ChooseFeatureClassForm(IM.Forms.Document document, IList<FeatureClass> featureClasses)
        {
            Desktop = new DialogDesktop(this);
            list.Items.AddRange(featureClasses.Cast<object>().ToArray());
            list.DisplayMember = "Name";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Name = "buttonOk" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom, Name = "buttonCancel" };
            Controls.Add(list);
            Controls.Add(instruction);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public DialogDesktop Desktop { get; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Instruction
        {
            get { return instruction.Text; }
            set { instruction.Text = value; }
        }

        /// <summary>The help topic of the dialog.</summary>
        public string HelpContext { get; set; }

        /// <summary>The class preselected; none when null.</summary>
        public FeatureClass DefaultFeatureClass
        {
            get { return list.Items.Contains(list.SelectedItem) ? (FeatureClass)list.SelectedItem : null; }
            set { list.SelectedItem = value != null && list.Items.Contains(value) ? value : null; }
        }

        /// <summary>The class the user picked; null for none.</summary>
        public FeatureClass SelectedFeatureClass => (FeatureClass)list.SelectedItem;
    }
}
