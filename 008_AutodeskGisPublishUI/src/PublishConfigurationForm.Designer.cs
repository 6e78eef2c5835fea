namespace Autodesk.Gis.Publish.UI
{
    partial class PublishConfigurationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishConfigurationForm));
            this.elementHostPublishConfigurationControl = new System.Windows.Forms.Integration.ElementHost();
            this.configControl = new PublishConfigurationControl();
            this.SuspendLayout();
            // 
            // elementHostPublishConfigurationControl
            // 
            resources.ApplyResources(this.elementHostPublishConfigurationControl, "elementHostPublishConfigurationControl");
            this.elementHostPublishConfigurationControl.Name = "elementHostPublishConfigurationControl";
            this.elementHostPublishConfigurationControl.Child = this.configControl;
            // 
            // PublishConfigurationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHostPublishConfigurationControl);
            this.Name = "PublishConfigurationForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PublishConfigurationForm_FormClosed);
            this.Load += new System.EventHandler(this.PublishConfigurationForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost elementHostPublishConfigurationControl;
        private PublishConfigurationControl configControl;
    }
}
