namespace Autodesk.Map.IM.Map.GWS.DataConnect
{
    partial class UIPlugin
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIPlugin));
            this.labelTbSysName = new System.Windows.Forms.Label();
            this.textBoxTbSysName = new System.Windows.Forms.TextBox();
            this.labelTbSysPassword = new System.Windows.Forms.Label();
            this.textBoxTbSysPassword = new System.Windows.Forms.TextBox();
            this.labelDocument = new System.Windows.Forms.Label();
            this.comboBoxDocument = new System.Windows.Forms.ComboBox();
            this.labelSeviceName = new System.Windows.Forms.Label();
            this.textBoxSeviceName = new System.Windows.Forms.TextBox();
            this.defaultErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.defaultErrorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTbSysName
            // 
            resources.ApplyResources(this.labelTbSysName, "labelTbSysName");
            this.labelTbSysName.Name = "labelTbSysName";
            // 
            // textBoxTbSysName
            // 
            resources.ApplyResources(this.textBoxTbSysName, "textBoxTbSysName");
            this.textBoxTbSysName.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("textBoxTbSysName.AutoCompleteCustomSource")});
            this.textBoxTbSysName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.textBoxTbSysName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxTbSysName.Name = "textBoxTbSysName";
            this.textBoxTbSysName.Validated += new System.EventHandler(this.TbsysNameValidated);
            this.textBoxTbSysName.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateTbsysName);
            // 
            // labelTbSysPassword
            // 
            resources.ApplyResources(this.labelTbSysPassword, "labelTbSysPassword");
            this.labelTbSysPassword.Name = "labelTbSysPassword";
            // 
            // textBoxTbSysPassword
            // 
            resources.ApplyResources(this.textBoxTbSysPassword, "textBoxTbSysPassword");
            this.textBoxTbSysPassword.Name = "textBoxTbSysPassword";
            this.textBoxTbSysPassword.UseSystemPasswordChar = true;
            this.textBoxTbSysPassword.Validated += new System.EventHandler(this.TbsysPasswordValidated);
            this.textBoxTbSysPassword.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateTbsysPassword);
            // 
            // labelDocument
            // 
            resources.ApplyResources(this.labelDocument, "labelDocument");
            this.labelDocument.Name = "labelDocument";
            // 
            // comboBoxDocument
            // 
            resources.ApplyResources(this.comboBoxDocument, "comboBoxDocument");
            this.comboBoxDocument.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocument.FormattingEnabled = true;
            this.comboBoxDocument.Name = "comboBoxDocument";
            this.comboBoxDocument.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocument_SelectedIndexChanged);
            this.comboBoxDocument.DropDown += new System.EventHandler(this.comboBoxWorkspace_DropDown);
            // 
            // labelSeviceName
            // 
            resources.ApplyResources(this.labelSeviceName, "labelSeviceName");
            this.labelSeviceName.Name = "labelSeviceName";
            // 
            // textBoxSeviceName
            // 
            resources.ApplyResources(this.textBoxSeviceName, "textBoxSeviceName");
            this.textBoxSeviceName.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("textBoxSeviceName.AutoCompleteCustomSource")});
            this.textBoxSeviceName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.textBoxSeviceName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.textBoxSeviceName.Name = "textBoxSeviceName";
            this.textBoxSeviceName.Validated += new System.EventHandler(this.ServiceNameValidated);
            this.textBoxSeviceName.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateServiceName);
            // 
            // defaultErrorProvider
            // 
            this.defaultErrorProvider.ContainerControl = this;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.labelSeviceName);
            this.panel1.Controls.Add(this.textBoxSeviceName);
            this.panel1.Controls.Add(this.labelTbSysName);
            this.panel1.Controls.Add(this.textBoxTbSysName);
            this.panel1.Controls.Add(this.comboBoxDocument);
            this.panel1.Controls.Add(this.labelTbSysPassword);
            this.panel1.Controls.Add(this.labelDocument);
            this.panel1.Controls.Add(this.textBoxTbSysPassword);
            this.panel1.Name = "panel1";
            // 
            // UIPlugin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UIPlugin";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.defaultErrorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelTbSysName;
        private System.Windows.Forms.TextBox textBoxTbSysName;
        private System.Windows.Forms.Label labelTbSysPassword;
        private System.Windows.Forms.TextBox textBoxTbSysPassword;
        private System.Windows.Forms.Label labelDocument;
        private System.Windows.Forms.ComboBox comboBoxDocument;
        private System.Windows.Forms.Label labelSeviceName;
        private System.Windows.Forms.TextBox textBoxSeviceName;
        private System.Windows.Forms.ErrorProvider defaultErrorProvider;
        private System.Windows.Forms.Panel panel1;
    }
}
