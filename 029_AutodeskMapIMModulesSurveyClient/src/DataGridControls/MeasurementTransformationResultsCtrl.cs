/*
 * Shows measurement transformation results in a read-only grid whose seventeen text columns bind
 * by property name, Identifier and FieldCode first, then VI, ZI, NABLA, WI and GI for east, north
 * and height. The constructor first builds the grid and columns, then, outside the designer,
 * fetches the custom grid setting for this result type from the shared SurveyApplication. It fills
 * that setting with per-column tooltips and unit types before handing it back to the grid. That
 * order matters because the setting is keyed by column indices that exist only after the columns
 * are added.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public class MeasurementTransformationResultsCtrl: UserControl
    {
        #region Constructors

        public MeasurementTransformationResultsCtrl()
        {
            InitializeComponent();

            // In the designer the setup is skipped, so no SurveyApplication instance is requested
            // and the grid keeps its designer defaults.
            if (UIHelper.IsInDesignModeStatic)
                return;

            SetupSurveyCustomDataGridView();
        }

        #endregion

        #region Interface

        private void SetupSurveyCustomDataGridView()
        {
            var surveyApp = WeakSingleton<SurveyApplication>.Instance;
            // The setting is looked up by the result type together with this grid instance, so the
            // grid must already exist here.
            var setting = surveyApp.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(DataGridCustomType.MeasurementTransformationResults,
                                                         dataGridMeasurementTransformationResults);

            // Tooltips and units are indexed by each column's Index, which follows the AddRange
            // order in InitializeComponent: ColumnEastGI is 6 and ColumnHeightGI is 16. Letting
            // users reorder columns changes only DisplayIndex, so this mapping still holds. Only
            // the GI, VI and NABLA columns get tooltips here.
            setting.ToolTipText[ColumnEastGI.Index] = Properties.Resources.MeasurementTransformationResultsColumnEastGI;
            setting.ToolTipText[ColumnEastVI.Index] = Properties.Resources.MeasurementTransformationResultsColumnEastVI;
            setting.ToolTipText[ColumnEastNABLA.Index] = Properties.Resources.MeasurementTransformationResultsColumnEastNABLA;
            setting.ToolTipText[ColumnNorthGI.Index] = Properties.Resources.MeasurementTransformationResultsColumnNorthGI;
            setting.ToolTipText[ColumnNorthVI.Index] = Properties.Resources.MeasurementTransformationResultsColumnNorthVI;
            setting.ToolTipText[ColumnNorthNABLA.Index] = Properties.Resources.MeasurementTransformationResultsColumnNorthNABLA;
            setting.ToolTipText[ColumnHeightGI.Index] = Properties.Resources.MeasurementTransformationResultsColumnHeightGI;
            setting.ToolTipText[ColumnHeightVI.Index] = Properties.Resources.MeasurementTransformationResultsColumnHeightVI;
            setting.ToolTipText[ColumnHeightNABLA.Index] = Properties.Resources.MeasurementTransformationResultsColumnHeightNABLA;

            // WI columns are in metres, while GI, VI and NABLA are in millimetres. The ZI columns
            // are in arc seconds. The Identifier and FieldCode columns get no unit type here.
            setting.ColumnUnitType[ColumnEastWI.Index] = GridColumnUnitType.Meter;
            setting.ColumnUnitType[ColumnEastGI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnEastVI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnEastZI.Index] = GridColumnUnitType.ArcSecond;
            setting.ColumnUnitType[ColumnEastNABLA.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnNorthWI.Index] = GridColumnUnitType.Meter;
            setting.ColumnUnitType[ColumnNorthGI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnNorthVI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnNorthZI.Index] = GridColumnUnitType.ArcSecond;
            setting.ColumnUnitType[ColumnNorthNABLA.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnHeightWI.Index] = GridColumnUnitType.Meter;
            setting.ColumnUnitType[ColumnHeightGI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnHeightVI.Index] = GridColumnUnitType.Millimeter;
            setting.ColumnUnitType[ColumnHeightZI.Index] = GridColumnUnitType.ArcSecond;
            setting.ColumnUnitType[ColumnHeightNABLA.Index] = GridColumnUnitType.Millimeter;

            // Assigned only after every tooltip and unit entry is filled in, so the grid receives
            // the complete setting.
            dataGridMeasurementTransformationResults.DataGridCustomSetting = setting;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds the columns in a fixed order that sets their indices, formats VI, NABLA and GI as
        /// N3, WI as N2 and ZI as N0, and freezes Identifier. It also widens the dividers after
        /// Identifier, FieldCode, EastGI and NorthGI to separate the groups.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle29 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Autodesk.Map.IM.Modules.Survey.Client.DataGridControls.MeasurementTransformationResultsCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridMeasurementTransformationResults = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEastVI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEastZI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEastNABLA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEastWI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEastGI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorthVI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorthZI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorthNABLA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorthWI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorthGI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightVI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightZI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightNABLA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightWI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightGI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTransformationResults)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridMeasurementTransformationResults
            // 
            this.dataGridMeasurementTransformationResults.AllowUserToAddRows = false;
            this.dataGridMeasurementTransformationResults.AllowUserToDeleteRows = false;
            this.dataGridMeasurementTransformationResults.AllowUserToOrderColumns = true;
            this.dataGridMeasurementTransformationResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridMeasurementTransformationResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnEastVI,
            this.ColumnEastZI,
            this.ColumnEastNABLA,
            this.ColumnEastWI,
            this.ColumnEastGI,
            this.ColumnNorthVI,
            this.ColumnNorthZI,
            this.ColumnNorthNABLA,
            this.ColumnNorthWI,
            this.ColumnNorthGI,
            this.ColumnHeightVI,
            this.ColumnHeightZI,
            this.ColumnHeightNABLA,
            this.ColumnHeightWI,
            this.ColumnHeightGI});
            resources.ApplyResources(this.dataGridMeasurementTransformationResults, "dataGridMeasurementTransformationResults");
            this.dataGridMeasurementTransformationResults.FidPropertyName = "FID";
            this.dataGridMeasurementTransformationResults.Name = "dataGridMeasurementTransformationResults";
            this.dataGridMeasurementTransformationResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // ColumnIdentifier
            // 
            this.ColumnIdentifier.DataPropertyName = "Identifier";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnIdentifier.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColumnIdentifier.DividerWidth = 3;
            this.ColumnIdentifier.Frozen = true;
            resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
            this.ColumnIdentifier.Name = "ColumnIdentifier";
            this.ColumnIdentifier.ReadOnly = true;
            // 
            // ColumnFieldCode
            // 
            this.ColumnFieldCode.DataPropertyName = "FieldCode";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnFieldCode.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnFieldCode.DividerWidth = 3;
            resources.ApplyResources(this.ColumnFieldCode, "ColumnFieldCode");
            this.ColumnFieldCode.Name = "ColumnFieldCode";
            this.ColumnFieldCode.ReadOnly = true;
            // 
            // ColumnEastVI
            // 
            this.ColumnEastVI.DataPropertyName = "EastVI";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            this.ColumnEastVI.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnEastVI, "ColumnEastVI");
            this.ColumnEastVI.Name = "ColumnEastVI";
            this.ColumnEastVI.ReadOnly = true;
            // 
            // ColumnEastZI
            // 
            this.ColumnEastZI.DataPropertyName = "EastZI";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N0";
            this.ColumnEastZI.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnEastZI, "ColumnEastZI");
            this.ColumnEastZI.Name = "ColumnEastZI";
            this.ColumnEastZI.ReadOnly = true;
            // 
            // ColumnEastNABLA
            // 
            this.ColumnEastNABLA.DataPropertyName = "EastNABLA";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            this.ColumnEastNABLA.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnEastNABLA, "ColumnEastNABLA");
            this.ColumnEastNABLA.Name = "ColumnEastNABLA";
            this.ColumnEastNABLA.ReadOnly = true;
            // 
            // ColumnEastWI
            // 
            this.ColumnEastWI.DataPropertyName = "EastWI";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Format = "N2";
            this.ColumnEastWI.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.ColumnEastWI, "ColumnEastWI");
            this.ColumnEastWI.Name = "ColumnEastWI";
            this.ColumnEastWI.ReadOnly = true;
            // 
            // ColumnEastGI
            // 
            this.ColumnEastGI.DataPropertyName = "EastGI";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N3";
            this.ColumnEastGI.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColumnEastGI.DividerWidth = 3;
            resources.ApplyResources(this.ColumnEastGI, "ColumnEastGI");
            this.ColumnEastGI.Name = "ColumnEastGI";
            this.ColumnEastGI.ReadOnly = true;
            // 
            // ColumnNorthVI
            // 
            this.ColumnNorthVI.DataPropertyName = "NorthVI";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N3";
            this.ColumnNorthVI.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.ColumnNorthVI, "ColumnNorthVI");
            this.ColumnNorthVI.Name = "ColumnNorthVI";
            this.ColumnNorthVI.ReadOnly = true;
            // 
            // ColumnNorthZI
            // 
            this.ColumnNorthZI.DataPropertyName = "NorthZI";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N0";
            this.ColumnNorthZI.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.ColumnNorthZI, "ColumnNorthZI");
            this.ColumnNorthZI.Name = "ColumnNorthZI";
            this.ColumnNorthZI.ReadOnly = true;
            // 
            // ColumnNorthNABLA
            // 
            this.ColumnNorthNABLA.DataPropertyName = "NorthNABLA";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N3";
            this.ColumnNorthNABLA.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.ColumnNorthNABLA, "ColumnNorthNABLA");
            this.ColumnNorthNABLA.Name = "ColumnNorthNABLA";
            this.ColumnNorthNABLA.ReadOnly = true;
            // 
            // ColumnNorthWI
            // 
            this.ColumnNorthWI.DataPropertyName = "NorthWI";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.Format = "N2";
            dataGridViewCellStyle11.NullValue = null;
            this.ColumnNorthWI.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.ColumnNorthWI, "ColumnNorthWI");
            this.ColumnNorthWI.Name = "ColumnNorthWI";
            this.ColumnNorthWI.ReadOnly = true;
            // 
            // ColumnNorthGI
            // 
            this.ColumnNorthGI.DataPropertyName = "NorthGI";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "N3";
            this.ColumnNorthGI.DefaultCellStyle = dataGridViewCellStyle12;
            this.ColumnNorthGI.DividerWidth = 3;
            resources.ApplyResources(this.ColumnNorthGI, "ColumnNorthGI");
            this.ColumnNorthGI.Name = "ColumnNorthGI";
            this.ColumnNorthGI.ReadOnly = true;
            // 
            // ColumnHeightVI
            // 
            this.ColumnHeightVI.DataPropertyName = "HeightVI";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Format = "N3";
            this.ColumnHeightVI.DefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.ColumnHeightVI, "ColumnHeightVI");
            this.ColumnHeightVI.Name = "ColumnHeightVI";
            this.ColumnHeightVI.ReadOnly = true;
            // 
            // ColumnHeightZI
            // 
            this.ColumnHeightZI.DataPropertyName = "HeightZI";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "N0";
            this.ColumnHeightZI.DefaultCellStyle = dataGridViewCellStyle14;
            resources.ApplyResources(this.ColumnHeightZI, "ColumnHeightZI");
            this.ColumnHeightZI.Name = "ColumnHeightZI";
            this.ColumnHeightZI.ReadOnly = true;
            // 
            // ColumnHeightNABLA
            // 
            this.ColumnHeightNABLA.DataPropertyName = "HeightNABLA";
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle15.Format = "N3";
            this.ColumnHeightNABLA.DefaultCellStyle = dataGridViewCellStyle15;
            resources.ApplyResources(this.ColumnHeightNABLA, "ColumnHeightNABLA");
            this.ColumnHeightNABLA.Name = "ColumnHeightNABLA";
            this.ColumnHeightNABLA.ReadOnly = true;
            // 
            // ColumnHeightWI
            // 
            this.ColumnHeightWI.DataPropertyName = "HeightWI";
            dataGridViewCellStyle29.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle29.Format = "N2";
            this.ColumnHeightWI.DefaultCellStyle = dataGridViewCellStyle29;
            resources.ApplyResources(this.ColumnHeightWI, "ColumnHeightWI");
            this.ColumnHeightWI.Name = "ColumnHeightWI";
            this.ColumnHeightWI.ReadOnly = true;
            // 
            // ColumnHeightGI
            // 
            this.ColumnHeightGI.DataPropertyName = "HeightGI";
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle16.Format = "N3";
            this.ColumnHeightGI.DefaultCellStyle = dataGridViewCellStyle16;
            resources.ApplyResources(this.ColumnHeightGI, "ColumnHeightGI");
            this.ColumnHeightGI.Name = "ColumnHeightGI";
            this.ColumnHeightGI.ReadOnly = true;
            // 
            // MeasurementTransformationResultsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridMeasurementTransformationResults);
            this.Name = "MeasurementTransformationResultsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTransformationResults)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Internal so other code in the assembly can bind rows, whose properties must match the
        /// column DataPropertyName values and expose FID.
        /// </summary>
        internal DataGridViewSurveyCustom dataGridMeasurementTransformationResults;
        private DataGridViewTextBoxColumn ColumnIdentifier;
        private DataGridViewTextBoxColumn ColumnFieldCode;
        private DataGridViewTextBoxColumn ColumnEastVI;
        private DataGridViewTextBoxColumn ColumnEastZI;
        private DataGridViewTextBoxColumn ColumnEastNABLA;
        private DataGridViewTextBoxColumn ColumnEastWI;
        private DataGridViewTextBoxColumn ColumnEastGI;
        private DataGridViewTextBoxColumn ColumnNorthVI;
        private DataGridViewTextBoxColumn ColumnNorthZI;
        private DataGridViewTextBoxColumn ColumnNorthNABLA;
        private DataGridViewTextBoxColumn ColumnNorthWI;
        private DataGridViewTextBoxColumn ColumnNorthGI;
        private DataGridViewTextBoxColumn ColumnHeightVI;
        private DataGridViewTextBoxColumn ColumnHeightZI;
        private DataGridViewTextBoxColumn ColumnHeightNABLA;
        private DataGridViewTextBoxColumn ColumnHeightWI;
        private DataGridViewTextBoxColumn ColumnHeightGI;

        // required designer variable.
        private IContainer components = null;
        #endregion
    }
}
