using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ConnectionAddControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionAddControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.Layout += this.ConnectionAddControl_Layout;
        }

        /// <summary>
        /// Initialization method for connection add control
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Gis.Map.DataConnect.UI.ConnectionAddControl));
            this.labelAddConnectionHeader = new System.Windows.Forms.Label();
            this.labelProviderName = new System.Windows.Forms.Label();
            this.labelInformation = new System.Windows.Forms.Label();
            this.panelPluginControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // labelAddConnectionHeader
            // 
            this.labelAddConnectionHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.labelAddConnectionHeader, "labelAddConnectionHeader");
            this.labelAddConnectionHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelAddConnectionHeader.Name = "labelAddConnectionHeader";
            // 
            // labelProviderName
            // 
            resources.ApplyResources(this.labelProviderName, "labelProviderName");
            this.labelProviderName.Name = "labelProviderName";
            // 
            // labelInformation
            // 
            this.labelInformation.CausesValidation = false;
            resources.ApplyResources(this.labelInformation, "labelInformation");
            this.labelInformation.Name = "labelInformation";
            // 
            // panelPluginControl
            // 
            resources.ApplyResources(this.panelPluginControl, "panelPluginControl");
            this.panelPluginControl.Name = "panelPluginControl";
            // 
            // ConnectionAddControl
            // 
            resources.ApplyResources(this, "$this");
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            //DPIAWARE
            this.Controls.Add(this.labelInformation);
            this.Controls.Add(this.panelPluginControl);
            this.Controls.Add(this.labelProviderName);
            this.Controls.Add(this.labelAddConnectionHeader);
            this.Name = "ConnectionAddControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        protected Label labelAddConnectionHeader;
        protected Label labelProviderName;
        protected Label labelInformation;
        protected IDataConnectUI _parent;
        protected string _providerName;
        
        public Panel panelPluginControl;

        protected void ConnectionAddControl_Layout(object sender, LayoutEventArgs e)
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
