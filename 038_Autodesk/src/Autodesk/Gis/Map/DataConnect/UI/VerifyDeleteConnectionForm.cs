/*
 * A dialog that lists, in ascending order, the names of resources that depend on a connection,
 * with OK and Cancel buttons tied to their DialogResult values and to the Enter and Escape keys,
 * and no control box. Names come in through the constructor or SetDependentNames; layout and text
 * come from the form's resources.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.UI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class VerifyDeleteConnectionForm : System.Windows.Forms.Form
    {
        public VerifyDeleteConnectionForm(IList depResourceNames)
        {
            InitializeComponent();
            SetDependentNames(depResourceNames);
        }
        public VerifyDeleteConnectionForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces the whole list on each call; each element is cast to String by the foreach, so
        /// a non-string element throws InvalidCastException. BeginUpdate and EndUpdate hold off
        /// redrawing until all items are added.
        /// </summary>
        public void SetDependentNames(IList depResourceNames)
        {
            listViewDepResources.BeginUpdate();
            listViewDepResources.Items.Clear();
            foreach (String depResourceName in depResourceNames)
            {
                listViewDepResources.Items.Add(depResourceName);
            }

            listViewDepResources.EndUpdate();
            GC.KeepAlive(this);
        }

        /// <summary>
        ///Clean up any resources being used.
        /// </summary>
        ///<param name="disposing"/>
        protected override void Dispose(bool disposing)
        {
            // With disposing true, the components container is disposed first, and the finally
            // makes sure base.Dispose still runs if that throws.
            if (disposing)
            {
                try
                {
                    DisposeOfManagedResources();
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

        private void DisposeOfManagedResources()
        {
            System.ComponentModel.IContainer container = components;
            container?.Dispose();

            GC.KeepAlive(this);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerifyDeleteConnectionForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelWarning = new System.Windows.Forms.Label();
            this.labelDepResources = new System.Windows.Forms.Label();
            this.listViewDepResources = new System.Windows.Forms.ListView();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelWarning
            // 
            resources.ApplyResources(this.labelWarning, "labelWarning");
            this.labelWarning.Name = "labelWarning";
            // 
            // labelDepResources
            // 
            resources.ApplyResources(this.labelDepResources, "labelDepResources");
            this.labelDepResources.Name = "labelDepResources";
            // 
            // listViewDepResources
            // 
            resources.ApplyResources(this.listViewDepResources, "listViewDepResources");
            this.listViewDepResources.MultiSelect = false;
            this.listViewDepResources.Name = "listViewDepResources";
            this.listViewDepResources.ShowGroups = false;
            this.listViewDepResources.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewDepResources.UseCompatibleStateImageBehavior = false;
            this.listViewDepResources.View = System.Windows.Forms.View.List;
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            // 
            // VerifyDeleteConnectionForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ControlBox = false;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.listViewDepResources);
            this.Controls.Add(this.labelDepResources);
            this.Controls.Add(this.labelWarning);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VerifyDeleteConnectionForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Button buttonOK;
        private Button buttonCancel;
        private Label labelWarning;
        private Label labelDepResources;
        private ListView listViewDepResources;
        private Button buttonHelp;
        /// <summary>
        /// Stays null unless assigned elsewhere, in which case DisposeOfManagedResources skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion
    }
}
