// Stand-in for the framework's delete confirmation: a dialog listing the features to be deleted, each with its class, answered Yes or No.
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Forms.UserControls.FeatureExplorer
{
    public class DeleteConfirmDialog : Form
    {
        public DeleteConfirmDialog(Document document, IList<FcFidPair> features)
        {
            Text = "Features to be deleted";
            var list = new ListBox { Dock = DockStyle.Fill, Name = "listFeatures" };
            foreach (FcFidPair feature in features)
                list.Items.Add(feature.FeatureClass.Name + " " + feature.FID.ToString(CultureInfo.InvariantCulture));
            var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Dock = DockStyle.Bottom, Name = "buttonYes" };
            var no = new Button { Text = "No", DialogResult = DialogResult.No, Dock = DockStyle.Bottom, Name = "buttonNo" };
            Controls.Add(list);
            Controls.Add(yes);
            Controls.Add(no);
            AcceptButton = yes;
            CancelButton = no;
        }
    }
}
