using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ConnectionConfigureSourceControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionConfigureSourceControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.Layout += this.ConnectionConfigureSourceControl_Layout;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Gis.Map.DataConnect.UI.ConnectionConfigureSourceControl));
            this.labelConfigureSourceHeader = new System.Windows.Forms.Label();
            this.panelPluginControl = new System.Windows.Forms.Panel();
            this.labelProviderConnectionName = new System.Windows.Forms.Label();
            this.labelProviderConnectionPath = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelConfigureSourceHeader
            // 
            resources.ApplyResources(this.labelConfigureSourceHeader, "labelConfigureSourceHeader");
            this.labelConfigureSourceHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelConfigureSourceHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelConfigureSourceHeader.Name = "labelConfigureSourceHeader";
            // 
            // panelPluginControl
            // 
            resources.ApplyResources(this.panelPluginControl, "panelPluginControl");
            this.panelPluginControl.Name = "panelPluginControl";
            // 
            // labelProviderConnectionName
            // 
            resources.ApplyResources(this.labelProviderConnectionName, "labelProviderConnectionName");
            this.labelProviderConnectionName.Name = "labelProviderConnectionName";
            // 
            // labelProviderConnectionPath
            // 
            resources.ApplyResources(this.labelProviderConnectionPath, "labelProviderConnectionPath");
            this.labelProviderConnectionPath.Name = "labelProviderConnectionPath";
            this.labelProviderConnectionPath.UseMnemonic = false;
            // 
            // ConnectionConfigureSourceControl
            // 
            resources.ApplyResources(this, "$this");
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            //DPIAWARE
            this.Controls.Add(this.labelProviderConnectionPath);
            this.Controls.Add(this.labelProviderConnectionName);
            this.Controls.Add(this.panelPluginControl);
            this.Controls.Add(this.labelConfigureSourceHeader);
            this.Name = "ConnectionConfigureSourceControl";
            this.Load += new System.EventHandler(this.ConnectionConfigureSourceControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        protected Label labelConfigureSourceHeader;
        public Panel panelPluginControl;
        private Label labelProviderConnectionName;
        private Label labelProviderConnectionPath;
        protected IDataConnectUI _parent; 
        protected string _layerSourceName;
        protected string _layerSourcePath;


        /// <summary>Shows the page for the layer source and the connection it draws from.</summary>
        public void Init(IDataConnectUI parent, string layerSourceName)
        {
            _parent = parent;
            _layerSourceName = layerSourceName;
            _layerSourcePath = LayerSourceHelper.FeatureSourceName(layerSourceName) ?? string.Empty;
            labelProviderConnectionName.Text = layerSourceName;
            labelProviderConnectionPath.Text = _layerSourcePath;
        }

        protected void ConnectionConfigureSourceControl_Layout(object sender, LayoutEventArgs e)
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
                c.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
                c.Dock = DockStyle.Top;
                c.Location = new System.Drawing.Point(0, 0);
                c.ResumeLayout();
            }
            GC.KeepAlive(this);
        }

        private void ConnectionConfigureSourceControl_Load(object sender, EventArgs e)
        {

        }
    }
}
