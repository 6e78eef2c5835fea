using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ConnectionEditControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionEditControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.Layout += this.ConnectionEditControl_Layout;
        }

        /// <summary>
        /// Initialization method for connection edit control
        /// </summary>
        /// <param name="parent">The parent DataConnect UI object.</param>
        /// <param name="providerName">The name of the provider.</param>
        public void Init(IDataConnectUI parent, string providerName)
        {
            this._parent = parent;
            this._providerName = providerName;

            OSGeo.FDO.ClientServices.Provider provider = null;

            try
            {
                provider = FdoProviderHelper.get_Providers(providerName);
            }
            catch (Exception e)
            {
                DataConnectUtils.PushErrorException(e);
                //some special code here to retrieve from resources
                DataConnectUtils.PushError(ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProvider"));
            }

            if (provider != null)
            {
                FdoProviderHelperInfo info = FdoProviderHelper.Info(provider);
                this.labelProviderName.Text = info.DisplayName;
                this.labelInformation.Text = info.Description;
            }
            else
            {
                this.labelProviderName.Text = ResourceMgr.Instance.GetString("DataConnect.Error.FailedToLoadProvider");
                this.labelInformation.Text = string.Empty;
            }
            GC.KeepAlive(this);

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                base.Dispose(disposing);
            }
            else
            {
                base.Dispose(disposing);
            }

        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Gis.Map.DataConnect.UI.ConnectionEditControl));
            this.panelPluginControl = new System.Windows.Forms.Panel();
            this.labelInformation = new System.Windows.Forms.Label();
            this.labelConnectHeader = new System.Windows.Forms.Label();
            this.labelProviderName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panelPluginControl
            // 
            resources.ApplyResources(this.panelPluginControl, "panelPluginControl");
            this.panelPluginControl.Name = "panelPluginControl";
            // 
            // labelInformation
            // 
            this.labelInformation.CausesValidation = false;
            resources.ApplyResources(this.labelInformation, "labelInformation");
            this.labelInformation.Name = "labelInformation";
            // 
            // labelConnectHeader
            // 
            resources.ApplyResources(this.labelConnectHeader, "labelConnectHeader");
            this.labelConnectHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelConnectHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelConnectHeader.Name = "labelConnectHeader";
            // 
            // labelProviderName
            // 
            resources.ApplyResources(this.labelProviderName, "labelProviderName");
            this.labelProviderName.Name = "labelProviderName";
            // 
            // ConnectionEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            //DPIAWARE
            this.Controls.Add(this.labelProviderName);
            this.Controls.Add(this.panelPluginControl);
            this.Controls.Add(this.labelInformation);
            this.Controls.Add(this.labelConnectHeader);
            this.MinimumSize = new System.Drawing.Size(300, 160);
            this.Name = "ConnectionEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();


        }
        #endregion
        public Panel panelPluginControl;

        protected Label labelInformation;
        protected Label labelConnectHeader;
        protected Label labelProviderName;
        protected IDataConnectUI _parent;
        protected string _providerName;

        protected void ConnectionEditControl_Layout(object sender, LayoutEventArgs e)
        {
            if (null != this.panelPluginControl) //== keeps crashing avoid it since null is what we want to test for
            {
                if (this.panelPluginControl.Controls.Count < 1)
                {
                    GC.KeepAlive(this);
                    return;
                }
                Control c = this.panelPluginControl.Controls[0];
                c.SuspendLayout();
                this.panelPluginControl.AutoScroll = true;
                this.panelPluginControl.AutoScrollMinSize = new Size(c.MinimumSize.Width, c.MinimumSize.Height);
                c.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
                c.Dock = DockStyle.Top;
                c.Location = new System.Drawing.Point(0, 0);
                c.Width = this.panelPluginControl.Width;
                c.ResumeLayout();
            }
            GC.KeepAlive(this);
        }
    }
}
