namespace Autodesk.Gis.Map.DataConnect.UI
{
    partial class ODBCConnectionControl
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
            if (disposing)
            {
                try
                {
                    ClearListView();
                    if (components != null)
                        components.Dispose();
                    ClearTestConnection();
                }
                finally
                {
                    base.Dispose(disposing);
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Gis.Map.DataConnect.UI.ODBCConnectionControl));
            this.labelSourceName = new System.Windows.Forms.Label();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.labelSourceType = new System.Windows.Forms.Label();
            this.comboBoxSourceType = new System.Windows.Forms.ComboBox();
            this.buttonBrowseDSN = new System.Windows.Forms.Button();
            this.textBoxSourceName = new System.Windows.Forms.TextBox();
            this.listViewSchema = new Autodesk.Gis.Map.DataConnect.UI.GenericTreeListView();
            this.columnHeaderClass = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderIdentityProperty = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderZ = new System.Windows.Forms.ColumnHeader();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSourceName
            // 
            resources.ApplyResources(this.labelSourceName, "labelSourceName");
            this.labelSourceName.Name = "labelSourceName";
            // 
            // labelConnectionName
            // 
            resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
            this.labelConnectionName.Name = "labelConnectionName";
            // 
            // textBoxConnectionName
            // 
            resources.ApplyResources(this.textBoxConnectionName, "textBoxConnectionName");
            this.textBoxConnectionName.Name = "textBoxConnectionName";
            // 
            // buttonTestConnection
            // 
            resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.UseVisualStyleBackColor = true;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // labelSourceType
            // 
            resources.ApplyResources(this.labelSourceType, "labelSourceType");
            this.labelSourceType.Name = "labelSourceType";
            // 
            // comboBoxSourceType
            // 
            resources.ApplyResources(this.comboBoxSourceType, "comboBoxSourceType");
            this.comboBoxSourceType.CausesValidation = false;
            this.comboBoxSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSourceType.FormattingEnabled = true;
            this.comboBoxSourceType.Name = "comboBoxSourceType";
            this.comboBoxSourceType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSourceType_SelectedIndexChanged);
            // 
            // buttonBrowseDSN
            // 
            resources.ApplyResources(this.buttonBrowseDSN, "buttonBrowseDSN");
            this.buttonBrowseDSN.Name = "buttonBrowseDSN";
            this.buttonBrowseDSN.UseVisualStyleBackColor = true;
            this.buttonBrowseDSN.Click += new System.EventHandler(this.buttonBrowseDSN_Click);
            // 
            // textBoxSourceName
            // 
            resources.ApplyResources(this.textBoxSourceName, "textBoxSourceName");
            this.textBoxSourceName.Name = "textBoxSourceName";
            // 
            // listViewSchema
            // 
            resources.ApplyResources(this.listViewSchema, "listViewSchema");
            this.listViewSchema.CheckBoxes = true;
            this.listViewSchema.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderClass,
            this.columnHeaderIdentityProperty,
            this.columnHeaderX,
            this.columnHeaderY,
            this.columnHeaderZ});
            this.listViewSchema.Name = "listViewSchema";
            this.listViewSchema.UseCompatibleStateImageBehavior = false;
            this.listViewSchema.View = System.Windows.Forms.View.Details;
            this.listViewSchema.SmallImageList = new System.Windows.Forms.ImageList();
            this.listViewSchema.SmallImageList.ImageSize = new System.Drawing.Size(18, 18);
            this.listViewSchema.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewSchema_MouseUp);
            //
            // columnHeaderClass
            // 
            resources.ApplyResources(this.columnHeaderClass, "columnHeaderClass");
            // 
            // columnHeaderIdentityProperty
            // 
            resources.ApplyResources(this.columnHeaderIdentityProperty, "columnHeaderIdentityProperty");
            // 
            // columnHeaderX
            // 
            resources.ApplyResources(this.columnHeaderX, "columnHeaderX");
            // 
            // columnHeaderY
            // 
            resources.ApplyResources(this.columnHeaderY, "columnHeaderY");
            // 
            // columnHeaderZ
            // 
            resources.ApplyResources(this.columnHeaderZ, "columnHeaderZ");
            // 
            // buttonConnect
            // 
            resources.ApplyResources(this.buttonConnect, "buttonConnect");
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // Autodesk.Gis.Map.DataConnect.UI.ODBCConnectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.listViewSchema);
            this.Controls.Add(this.textBoxSourceName);
            this.Controls.Add(this.buttonBrowseDSN);
            this.Controls.Add(this.comboBoxSourceType);
            this.Controls.Add(this.labelSourceType);
            this.Controls.Add(this.buttonTestConnection);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Controls.Add(this.labelSourceName);
            this.MinimumSize = new System.Drawing.Size(175, 150);
            this.Name = "ODBCConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelSourceName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Button buttonTestConnection;
        private System.Windows.Forms.Label labelSourceType;
        private System.Windows.Forms.ComboBox comboBoxSourceType;
        private System.Windows.Forms.Button buttonBrowseDSN;
        private System.Windows.Forms.TextBox textBoxSourceName;
        private GenericTreeListView listViewSchema;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.ColumnHeader columnHeaderClass;
        private System.Windows.Forms.ColumnHeader columnHeaderIdentityProperty;
        private System.Windows.Forms.ColumnHeader columnHeaderX;
        private System.Windows.Forms.ColumnHeader columnHeaderY;
        private System.Windows.Forms.ColumnHeader columnHeaderZ;
        #endregion
    }
}
