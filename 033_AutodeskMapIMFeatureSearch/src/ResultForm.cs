/*
 * Dialog that lists search results in a grid so the user can pick one. The constructor shows the
 * result count, builds the columns from the position finder entry's GUI type and binds the result
 * list through a PFFlatResultWrapper. Double-click, Enter or OK store the chosen row index and
 * close the form with OK. Afterwards SelectedSeqEntry or SelectedFlatEntry return the item at that
 * index in the original list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.FeatureSearch.Properties;
using Autodesk.Map.IM.Util.Help;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.FeatureSearch
{
    internal class ResultForm : Form
    {
        private readonly ArrayList results;
        private DataGridView dataGridView1;
        private Button btnHelp;
        private readonly PositionFinderEntry pfe;
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox gbxResults;
        private Label lblCount;
        public ResultForm(PositionFinderEntry pfe, ArrayList results)
        {
            InitializeComponent();
            this.pfe = pfe;
            this.results = results;

            // With 3 results the label reads "3" followed directly by the sItemsFound text.
            lblCount.Text = this.results.Count.ToString() + Resources.sItemsFound;

            gbxResults.Focus();

            // Single entries show one Value column that fills the width. Multi entries get a
            // Value1 to Value5 column only for each input column that is set, headed by that
            // column's text, so InputColumn1 and InputColumn3 alone give Value1 and Value3. Any
            // other GUI type adds no column.
            if (this.pfe.GuiType == PositionFinderEntry.GUITypeEnum.Single)
            {
                CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.Fill, "Value", null, true, null);
            }
            else if (this.pfe.GuiType == PositionFinderEntry.GUITypeEnum.Multi)
            {
                if (this.pfe.InputColumn1 != null)
                {
                    CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.AllCells, "Value1", "Column1", true, this.pfe.InputColumn1);
                }
                if (this.pfe.InputColumn2 != null)
                {
                    CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.AllCells, "Value2", "Column2", true, this.pfe.InputColumn2);
                }
                if (this.pfe.InputColumn3 != null)
                {
                    CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.AllCells, "Value3", "Column3", true, this.pfe.InputColumn3);
                }
                if (this.pfe.InputColumn4 != null)
                {
                    CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.AllCells, "Value4", "Column4", true, this.pfe.InputColumn4);
                }
                if (this.pfe.InputColumn5 != null)
                {
                    CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode.AllCells, "Value5", "Column5", true, this.pfe.InputColumn5);
                }
            }

            // Generation is off so only the columns built above appear, each bound through its
            // DataPropertyName to the wrapper around the result list.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.VirtualMode = true;
            dataGridView1.DataSource = new PositionFinderEntry.PFFlatResultWrapper(this.results);
            dataGridView1.Visible = true;
            dataGridView1.Focus();
        }

        /// <summary>
        /// Adds an unsortable text column bound to dataPropertyName. An empty property name adds
        /// nothing, and an empty column name or header text leaves the column's default.
        /// </summary>
        private void CreateDataGridViewColumn(DataGridViewAutoSizeColumnMode autoSizeMode, string dataPropertyName, string columnName, bool readOnly, string headerText)
        {
            if (string.IsNullOrEmpty(dataPropertyName))
            {
                return;
            }

            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = autoSizeMode,
                DataPropertyName = dataPropertyName
            };
            if (!string.IsNullOrEmpty(columnName))
            {
                column.Name = columnName;
            }
            column.ReadOnly = readOnly;
            if (!string.IsNullOrEmpty(headerText))
            {
                column.HeaderText = headerText;
            }
            dataGridView1.Columns.Add(column);
        }

        /// <summary>
        /// Shared by OK and Enter: the index is saved and the form closed with OK only when exactly
        /// one row is selected.
        /// </summary>
        private void SaveSelectedDataGridViewIndex()
        {
            if (dataGridView1.SelectedRows.Count == 1)
            {
                SelectedDataGridViewIndex = dataGridView1.SelectedRows[0].Index;

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Reads the result at the saved index rather than the current selection. It is null when
        /// no row is selected or when that result is not a PFSeqResult.
        /// </summary>
        internal PositionFinderEntry.PFSeqResult SelectedSeqEntry
        {
            get
            {
                if (dataGridView1.SelectedRows.Count > 0)
                {
                    return results[SelectedDataGridViewIndex] as PositionFinderEntry.PFSeqResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as SelectedSeqEntry, cast to PFFlatResult instead.
        /// </summary>
        internal PositionFinderEntry.PFFlatResult SelectedFlatEntry
        {
            get
            {
                if (dataGridView1.SelectedRows.Count > 0)
                {
                    return results[SelectedDataGridViewIndex] as PositionFinderEntry.PFFlatResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Zero until a row is confirmed.
        /// </summary>
        private int SelectedDataGridViewIndex { get; set; }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpUtility.ShowDesktopHelp(this, Resources.Help_ResultForm);
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row, so double-clicking a column header picks nothing.
            if (e.RowIndex != -1)
            {
                SelectedDataGridViewIndex = e.RowIndex;

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SaveSelectedDataGridViewIndex();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveSelectedDataGridViewIndex();
        }


        #region IDisposable Member

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// OK and Cancel carry their dialog results and act as the form's accept and cancel
        /// buttons. The grid allows one full-row selection at a time, and texts and layout come
        /// from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbxResults = new System.Windows.Forms.GroupBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.lblCount = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbxResults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // gbxResults
            // 
            resources.ApplyResources(this.gbxResults, "gbxResults");
            this.gbxResults.Controls.Add(this.dataGridView1);
            this.gbxResults.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbxResults.Name = "gbxResults";
            this.gbxResults.TabStop = false;
            // 
            // dataGridView1
            // 
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
            // 
            // lblCount
            // 
            resources.ApplyResources(this.lblCount, "lblCount");
            this.lblCount.Name = "lblCount";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // ResultForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.gbxResults);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ResultForm";
            this.ShowInTaskbar = false;
            this.gbxResults.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
