/*
 * Shows the result of a publish run: four labels with counts of drawings, maps, layers and feature
 * sources from a PublishLog, plus the log text. The View Log button switches the dialog between a
 * tall and a short height. The Log property fills in all of these. OK closes the dialog, and Help
 * is passed on to HelpButtonClicked subscribers with the dialog as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish.UI
{
    public partial class ResultInfoDialog : Form
    {
        /// <summary>
        /// Holds the last log set through Log and stays null until then.
        /// </summary>
        private PublishLog mLog;
        /// <summary>
        /// Records which of the two heights is applied and starts as false.
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// Fires while the help button is clicked.
        /// </summary>
        public event EventHandler HelpButtonClicked;
        private void FireHelpButtonClicked()
        {
            if (this.HelpButtonClicked != null)
            {
                this.HelpButtonClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the publish log.
        /// </summary>
        public PublishLog Log
        {
            get
            {
                return this.mLog;
            }
            set
            {
                // A null log is rejected before any field or label changes, so a failed set leaves
                // the dialog as it was.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.mLog = value;
                // Each count is put into its own resource format string.
                this.lbDWGPublishComplete.Text = string.Format(Resources.ResultDialog_DWGResult, value.DWGsPublished);
                this.lbMDPublishComplete.Text = string.Format(Resources.ResultDialog_MDResult, value.MapsPublished);
                this.lbLDPublishComplete.Text = string.Format(Resources.ResultDialog_LDResult, value.LayersPublished);
                this.lbFSPublishComplete.Text = string.Format(Resources.ResultDialog_FSResult, value.FeatureSourcesPublished);
                // Splitting the log text on '\n' gives one text box line per log line.
                this.textBoxLog.Lines = value.Log.Split('\n');
            }
        }

        private bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                // Returns early when nothing changes, so height and caption are rewritten only on
                // a real switch.
                if (this.isExpanded == value)
                {
                    return;
                }

                // True selects the 430-pixel height and a "<<" suffix on the button, false the
                // 155-pixel height and ">>".
                if (value)
                {
                    // Expand
                    this.Height = 430;
                    this.btnViewLog.Text = string.Format("{0} <<", Resources.ResultDialog_ViewLog);
                }
                else
                {
                    // Contract
                    this.Height = 155;
                    this.btnViewLog.Text = string.Format("{0} >>", Resources.ResultDialog_ViewLog);
                }

                this.isExpanded = value;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultInfoDialog()
        {
            this.InitializeComponent();
            this.IsExpanded = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.No and makes it both accept and cancel
            // button, so Enter and Esc also close the dialog.
            this.Close();
        }

        private void btnViewLog_Click(object sender, EventArgs e)
        {
            // Each click flips between the two heights.
            this.IsExpanded = !this.IsExpanded;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Passes the click on with the dialog as sender.
            this.FireHelpButtonClicked();
        }

        /// <summary>
        /// Handles the Load event of the ResultInfoDialog control.
        /// </summary>
        private void ResultInfoDialog_Load(object sender, EventArgs e)
        {
            // Force to set the icon with Information.
            this.pictureBox1.Image = SystemIcons.Information.ToBitmap();
        }
    }
}
