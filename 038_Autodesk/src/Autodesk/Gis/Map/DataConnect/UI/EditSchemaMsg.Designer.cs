using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class EditSchemaMsg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button buttonEditNow;
        private System.Windows.Forms.Button buttonEditLater;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label staticNote;
        private System.Windows.Forms.Label staticMsg;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.ComponentModel.IContainer components = null;

        public EditSchemaMsg(string dataStoreName)
        {
            InitializeComponent();
            Icon = Autodesk.Gis.Map.ToolUtils.Icons.MapIcon;
            DataStoreName = dataStoreName;
        }

        public string DataStoreName { 
            set
            {
                const string kKey = "EditSchema.DataStoreCreate.Message";
                staticMsg.Text = string.Format(ResourceMgr.Instance.GetString(kKey), value);
            }
        }
          #region Vista
        protected void buttonEditNow_Click(object sender, System.EventArgs e) { DialogResult = System.Windows.Forms.DialogResult.OK; }
        protected void buttonEditLater_Click(object sender, System.EventArgs e) { DialogResult = System.Windows.Forms.DialogResult.Cancel; }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSchemaMsg));
            this.buttonEditNow = new System.Windows.Forms.Button();
            this.buttonEditLater = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.staticNote = new System.Windows.Forms.Label();
            this.staticMsg = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.buttonEditNow, "buttonEditNow");
            this.buttonEditNow.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonEditNow.Name = "buttonEditNow";
            this.buttonEditNow.UseVisualStyleBackColor = true;
            this.buttonEditNow.Click += new System.EventHandler(this.buttonEditNow_Click);

            resources.ApplyResources(this.buttonEditLater, "buttonEditLater");
            this.buttonEditLater.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonEditLater.Name = "buttonEditLater";
            this.buttonEditLater.UseVisualStyleBackColor = true;
            this.buttonEditLater.Click += new System.EventHandler(this.buttonEditLater_Click);

            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;

            resources.ApplyResources(this.staticNote, "staticNote");
            this.staticNote.Name = "staticNote";

            resources.ApplyResources(this.staticMsg, "staticMsg");
            this.staticMsg.Name = "staticMsg";

            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";

            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.staticMsg, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.staticNote, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.buttonEditNow, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonEditLater, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";

            this.AcceptButton = this.buttonEditNow;
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonEditLater;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel3);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditSchemaMsg";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
