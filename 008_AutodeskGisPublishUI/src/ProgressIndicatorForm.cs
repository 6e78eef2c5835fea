using System.Windows.Forms;

namespace Autodesk.Gis.Publish.UI
{
    /// <summary>
    /// Shows the progress of a long task; its Cancel button ends a modal show with DialogResult.Cancel.
    /// </summary>
    public class ProgressIndicatorForm : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top, Minimum = 0, Maximum = 100 };
        private readonly Label progressLabel = new Label { Dock = DockStyle.Top };

        public ProgressIndicatorForm()
        {
            Button cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { progressBar, progressLabel, cancelButton });
            CancelButton = cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Height = 120;
        }

        /// <summary>
        /// Shows the percentage and the label; a caption, when given, becomes the window's title.
        /// </summary>
        public void SetProgress(int percent, string label, string caption = null)
        {
            progressBar.Value = percent;
            progressLabel.Text = label;
            if (caption != null)
            {
                Text = caption;
            }
        }
    }
}
