using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class ConnectionBrowseControl : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionBrowseControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.Layout += this.ConnectionBrowseControl_Layout;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Gis.Map.DataConnect.UI.ConnectionBrowseControl));
            this.labelProviderName = new System.Windows.Forms.Label();
            this.labelDisconnectHelp = new System.Windows.Forms.Label();
            this.buttonDisconnect = new System.Windows.Forms.Button();
            this.labelDisconnectHeader = new System.Windows.Forms.Label();
            this.labelAddDataHeader = new System.Windows.Forms.Label();
            this.panelPluginControl = new System.Windows.Forms.Panel();
            this.labelProviderPath = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelProviderName
            // 
            resources.ApplyResources(this.labelProviderName, "labelProviderName");
            this.labelProviderName.Name = "labelProviderName";
            // 
            // labelDisconnectHelp
            // 
            resources.ApplyResources(this.labelDisconnectHelp, "labelDisconnectHelp");
            this.labelDisconnectHelp.Name = "labelDisconnectHelp";
            // 
            // buttonDisconnect
            // 
            resources.ApplyResources(this.buttonDisconnect, "buttonDisconnect");
            this.buttonDisconnect.Name = "buttonDisconnect";
            this.buttonDisconnect.UseVisualStyleBackColor = true;
            this.buttonDisconnect.Click += new System.EventHandler(this.buttonDisconnect_Click);
            // 
            // labelDisconnectHeader
            // 
            resources.ApplyResources(this.labelDisconnectHeader, "labelDisconnectHeader");
            this.labelDisconnectHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelDisconnectHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelDisconnectHeader.Name = "labelDisconnectHeader";
            // 
            // labelAddDataHeader
            // 
            resources.ApplyResources(this.labelAddDataHeader, "labelAddDataHeader");
            this.labelAddDataHeader.BackColor = System.Drawing.SystemColors.ControlDark;
            this.labelAddDataHeader.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelAddDataHeader.Name = "labelAddDataHeader";
            // 
            // panelPluginControl
            // 
            resources.ApplyResources(this.panelPluginControl, "panelPluginControl");
            this.panelPluginControl.Name = "panelPluginControl";
            // 
            // labelProviderPath
            // 
            resources.ApplyResources(this.labelProviderPath, "labelProviderPath");
            this.labelProviderPath.Name = "labelProviderPath";
            this.labelProviderPath.UseMnemonic = false;
            // 
            // ConnectionBrowseControl
            // 
            resources.ApplyResources(this, "$this");
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            //DPIAWARE
            this.Controls.Add(this.labelProviderPath);
            this.Controls.Add(this.panelPluginControl);
            this.Controls.Add(this.labelAddDataHeader);
            this.Controls.Add(this.labelProviderName);
            this.Controls.Add(this.labelDisconnectHelp);
            this.Controls.Add(this.buttonDisconnect);
            this.Controls.Add(this.labelDisconnectHeader);
            this.Name = "ConnectionBrowseControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        protected Label labelProviderName;
        protected Label labelDisconnectHelp;
        protected Button buttonDisconnect;
        protected Label labelDisconnectHeader;
        protected Label labelAddDataHeader;
        protected IDataConnectUI _parent;
        protected string _featureSourceName;

        public Panel panelPluginControl;
        private Label labelProviderPath;

        protected void ConnectionBrowseControl_Layout(object sender, LayoutEventArgs e)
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
    }
}
