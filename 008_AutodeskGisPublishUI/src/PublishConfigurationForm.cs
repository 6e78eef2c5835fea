/*
 * Wraps a publish configuration control, hosted through an ElementHost, in a Windows Forms dialog.
 * Every settings property reads from or writes straight to that control, so the form holds no copy
 * of its own. Handlers on the control are attached when the form loads and detached when it
 * closes, so its events are relayed only while the form is open. Cancel is handled here by closing
 * with a Cancel result, while publish, help and destination-folder events are raised again with
 * the form as sender.
 */
using System;
using System.Windows.Forms;

namespace Autodesk.Gis.Publish.UI
{
    public partial class PublishConfigurationForm : Form
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PublishConfigurationForm()
        {
            // Creates the hosted control, so the forwarding properties below can be set right
            // after construction, before the form is shown.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the publish configuration.
        /// </summary>
        public PublishConfiguration ConfigurationData
        {
            get
            {
                // Read from the hosted control on each access, so it reflects the control's inputs
                // at the moment of the call.
                return this.configControl.ConfigurationData;
            }
        }

        /// <summary>
        /// Sets the list of inital files to be published.
        /// </summary>
        public string[] InitialFileList
        {
            set
            {
                // Write-only: the list goes to the hosted control and is not kept by the form, so
                // it cannot be read back here.
                this.configControl.InitialFileList = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to enable the current website connection.
        /// </summary>
        public bool UseCurrentConnection
        {
            get
            {
                return this.configControl.UseCurrentConnection;
            }
            set
            {
                this.configControl.UseCurrentConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to support drawing with multiple attached DWFs.
        /// </summary>
        public bool IsMultiFileSupport
        {
            get
            {
                return this.configControl.IsMultiFileSupport;
            }
            set
            {
                this.configControl.IsMultiFileSupport = value;
            }
        }

        /// <summary>
        /// Gets or sets the website connection.
        /// </summary>
        public Autodesk.MapGuide.Studio.Site.SiteConnection SiteConnection
        {
            get
            {
                return this.configControl.SiteConnection;
            }
            set
            {
                this.configControl.SiteConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets the product name of host application.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.configControl.ProductName;
            }
            set
            {
                this.configControl.ProductName = value;
            }
        }

        /// <summary>
        /// Fires when the destination folder is seleting.
        /// </summary>
        public event EventHandler<PublishToolSelectDestinationArgs> DestinationFolderSelecting;
        /// <summary>
        /// Raises the control's destination request again with the form as sender, passing the same
        /// args object it received.
        /// </summary>
        private void FireDestinationFolderSelecting(PublishToolSelectDestinationArgs args)
        {
            // With no subscribers the request passes through without any handler running.
            if (this.DestinationFolderSelecting == null)
            {
                return;
            }

            // Handlers are called one at a time instead of invoking the whole delegate, so any one
            // of them can stop the chain.
            System.Delegate[] dels = this.DestinationFolderSelecting.GetInvocationList();
            foreach (EventHandler<PublishToolSelectDestinationArgs> del in dels)
            {
                del(this, args);
                // For example, with subscribers A, B and C where B sets Handled or Cancel, A and B
                // run and C never does.
                if (args.Handled || args.Cancel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Fires while the publish button is clicked.
        /// </summary>
        public event EventHandler PublishButtonClicked;
        private void FirePublishButtonClicked()
        {
            if (this.PublishButtonClicked != null)
            {
                // Raised with the form, not the hosted control, as sender.
                this.PublishButtonClicked(this, EventArgs.Empty);
            }
        }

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

        private void PublishConfigurationForm_Load(object sender, EventArgs e)
        {
            // Hands the hosted control a reference to this form before its events are wired.
            this.configControl.SetRootWindowsForm(this);
            // Subscriptions are made on Load and each has a matching removal in FormClosed.
            this.configControl.CancelButtonClicked += new EventHandler(this.ConfigControl_CancelButtonClicked);
            this.configControl.HelpButtonClicked += new EventHandler(this.ConfigControl_HelpButtonClicked);
            this.configControl.DestinationFolderSelecting += new EventHandler<PublishToolSelectDestinationArgs>(this.ConfigControl_DestinationFolderSelecting);
            this.configControl.PublishButtonClicked += new EventHandler(this.ConfigControl_PublishButtonClicked);
        }

        private void PublishConfigurationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removing a newly created delegate still detaches the handler added in Load, because
            // delegates compare equal when target and method match.
            this.configControl.CancelButtonClicked -= new EventHandler(this.ConfigControl_CancelButtonClicked);
            this.configControl.HelpButtonClicked -= new EventHandler(this.ConfigControl_HelpButtonClicked);
            this.configControl.DestinationFolderSelecting -= new EventHandler<PublishToolSelectDestinationArgs>(this.ConfigControl_DestinationFolderSelecting);
            this.configControl.PublishButtonClicked -= new EventHandler(this.ConfigControl_PublishButtonClicked);
        }

        private void ConfigControl_CancelButtonClicked(object sender, EventArgs args)
        {
            // Setting DialogResult before Close lets a caller of ShowDialog get Cancel as the
            // result.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ConfigControl_HelpButtonClicked(object sender, EventArgs e)
        {
            this.FireHelpButtonClicked();
        }

        private void ConfigControl_DestinationFolderSelecting(object sender, PublishToolSelectDestinationArgs e)
        {
            this.FireDestinationFolderSelecting(e);
        }

        private void ConfigControl_PublishButtonClicked(object sender, EventArgs e)
        {
            this.FirePublishButtonClicked();
        }
    }
}
