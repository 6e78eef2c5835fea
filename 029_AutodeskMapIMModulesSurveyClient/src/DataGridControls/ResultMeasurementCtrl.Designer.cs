using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Control to show the measurments.
    /// </summary>
    public class ResultMeasurementCtrl : System.Windows.Forms.UserControl
    {
        #region Private Member Variables

        private const string FID_PROPERTY_NAME = "FidMeasureElement";

        private System.ComponentModel.IContainer components;
        internal Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom dataGridMeasurement;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFromPoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnToPoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSession;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSessionType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMeasureElementType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnIsPlani;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnIsBaseType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVI;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZI;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNABLA;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWI;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGI;
        private Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls.DataGridViewStatusImageColumn ColumnControlDistance;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ResultMeasurementCtrl class.
        /// </summary>
        public ResultMeasurementCtrl()
        {
            InitializeComponent();
            // Set up the grid only when not in designer
            if (UIHelper.IsInDesignModeStatic)
                return;
            SetupSurveyCustomDataGridView();
        }

        #endregion

        #region Methods
        private void SetupSurveyCustomDataGridView()
        {
            dataGridMeasurement.FidPropertyName = FID_PROPERTY_NAME;

            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;
            DataGridCustomSetting customSettings =
                surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(GridSettingModelType.MeasurementsPointsResultForm, dataGridMeasurement);
            customSettings.ToolTipText[ColumnGI.Index] = Resources.ResultMeasurementGI;
            customSettings.ToolTipText[ColumnVI.Index] = Resources.ResultMeasurementVI;
            customSettings.ToolTipText[ColumnNABLA.Index] = Resources.ResultMeasurementNABLA;

            customSettings.ColumnUnitType[ColumnZI.Index] = GridColumnUnitType.HeightUnit;
            customSettings.ColumnUnitType[ColumnWI.Index] = GridColumnUnitType.AngleUnit;
            customSettings.ColumnUnitType[ColumnGI.Index] = GridColumnUnitType.UserDistanceUnit;
            customSettings.ColumnUnitType[ColumnVI.Index] = GridColumnUnitType.UserDistanceUnit;
            customSettings.ColumnUnitType[ColumnNABLA.Index] = GridColumnUnitType.UserDistanceUnit;



            customSettings.UnitTypeEventHandler[ColumnGI.Index] = new DataGridCustomUnitTypeEventHandler(CheckCellUnitType);
            customSettings.UnitTypeEventHandler[ColumnVI.Index] = new DataGridCustomUnitTypeEventHandler(CheckCellUnitType);
            customSettings.UnitTypeEventHandler[ColumnNABLA.Index] = new DataGridCustomUnitTypeEventHandler(CheckCellUnitType);

            dataGridMeasurement.DataGridCustomSetting = customSettings;
        }

        private MeasuringUnitType CheckCellUnitType(object sender, DataGridCustomUnitTypeEventArgs e)
        {
            IList<SurveyMeasureBaseElement> dataList = dataGridMeasurement.DataSource as IList<SurveyMeasureBaseElement>;
            if (dataList != null && dataList.Count > e.RowIndex)
            {
                return dataList[e.RowIndex].MeasuringUnitType;
            }
            return default(MeasuringUnitType);
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultMeasurementCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridMeasurement = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnFromPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnToPoint = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSession = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSessionType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMeasureElementType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnIsPlani = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnIsBaseType = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnVI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNABLA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGI = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnControlDistance = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls.DataGridViewStatusImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurement)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridMeasurement
            // 
            this.dataGridMeasurement.AllowUserToAddRows = false;
            this.dataGridMeasurement.AllowUserToDeleteRows = false;
            this.dataGridMeasurement.AllowUserToOrderColumns = true;
            this.dataGridMeasurement.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridMeasurement.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnFromPoint,
            this.ColumnToPoint,
            this.ColumnSession,
            this.ColumnSessionType,
            this.ColumnMeasureElementType,
            this.ColumnIsPlani,
            this.ColumnIsBaseType,
            this.ColumnVI,
            this.ColumnZI,
            this.ColumnNABLA,
            this.ColumnWI,
            this.ColumnGI,
            this.ColumnControlDistance});
            resources.ApplyResources(this.dataGridMeasurement, "dataGridMeasurement");
            this.dataGridMeasurement.FidPropertyName = "FID";
            this.dataGridMeasurement.Name = "dataGridMeasurement";
            this.dataGridMeasurement.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // ColumnFromPoint
            // 
            this.ColumnFromPoint.DataPropertyName = "IdentifierStandPoint";
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnFromPoint.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColumnFromPoint.Frozen = true;
            resources.ApplyResources(this.ColumnFromPoint, "ColumnFromPoint");
            this.ColumnFromPoint.Name = "ColumnFromPoint";
            this.ColumnFromPoint.ReadOnly = true;
            // 
            // ColumnToPoint
            // 
            this.ColumnToPoint.DataPropertyName = "IdentifierTargetPoint";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnToPoint.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnToPoint.DividerWidth = 3;
            this.ColumnToPoint.Frozen = true;
            resources.ApplyResources(this.ColumnToPoint, "ColumnToPoint");
            this.ColumnToPoint.Name = "ColumnToPoint";
            this.ColumnToPoint.ReadOnly = true;
            // 
            // ColumnSession
            // 
            this.ColumnSession.DataPropertyName = "SessionName";
            resources.ApplyResources(this.ColumnSession, "ColumnSession");
            this.ColumnSession.Name = "ColumnSession";
            this.ColumnSession.ReadOnly = true;
            // 
            // ColumnSessionType
            // 
            this.ColumnSessionType.DataPropertyName = "SessionType";
            resources.ApplyResources(this.ColumnSessionType, "ColumnSessionType");
            this.ColumnSessionType.Name = "ColumnSessionType";
            this.ColumnSessionType.ReadOnly = true;
            // 
            // ColumnMeasureElementType
            // 
            this.ColumnMeasureElementType.DataPropertyName = "MeasureElementType";
            resources.ApplyResources(this.ColumnMeasureElementType, "ColumnMeasureElementType");
            this.ColumnMeasureElementType.Name = "ColumnMeasureElementType";
            this.ColumnMeasureElementType.ReadOnly = true;
            // 
            // ColumnIsPlani
            // 
            this.ColumnIsPlani.DataPropertyName = "IsPlanimetry";
            resources.ApplyResources(this.ColumnIsPlani, "ColumnIsPlani");
            this.ColumnIsPlani.Name = "ColumnIsPlani";
            this.ColumnIsPlani.ReadOnly = true;
            this.ColumnIsPlani.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnIsBaseType
            // 
            this.ColumnIsBaseType.DataPropertyName = "IsBasePoint";
            this.ColumnIsBaseType.DividerWidth = 3;
            resources.ApplyResources(this.ColumnIsBaseType, "ColumnIsBaseType");
            this.ColumnIsBaseType.Name = "ColumnIsBaseType";
            this.ColumnIsBaseType.ReadOnly = true;
            this.ColumnIsBaseType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnVI
            // 
            this.ColumnVI.DataPropertyName = "VI";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            this.ColumnVI.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnVI, "ColumnVI");
            this.ColumnVI.Name = "ColumnVI";
            this.ColumnVI.ReadOnly = true;
            // 
            // ColumnZI
            // 
            this.ColumnZI.DataPropertyName = "ZI";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N0";
            dataGridViewCellStyle4.NullValue = null;
            this.ColumnZI.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnZI, "ColumnZI");
            this.ColumnZI.Name = "ColumnZI";
            this.ColumnZI.ReadOnly = true;
            // 
            // ColumnNABLA
            // 
            this.ColumnNABLA.DataPropertyName = "Nabla";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            this.ColumnNABLA.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnNABLA, "ColumnNABLA");
            this.ColumnNABLA.Name = "ColumnNABLA";
            this.ColumnNABLA.ReadOnly = true;
            // 
            // ColumnWI
            // 
            this.ColumnWI.DataPropertyName = "WI";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Format = "N2";
            this.ColumnWI.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.ColumnWI, "ColumnWI");
            this.ColumnWI.Name = "ColumnWI";
            this.ColumnWI.ReadOnly = true;
            // 
            // ColumnGI
            // 
            this.ColumnGI.DataPropertyName = "GI";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N3";
            this.ColumnGI.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColumnGI.DividerWidth = 3;
            resources.ApplyResources(this.ColumnGI, "ColumnGI");
            this.ColumnGI.Name = "ColumnGI";
            this.ColumnGI.ReadOnly = true;
            // 
            // ColumnControlDistance
            // 
            this.ColumnControlDistance.DataPropertyName = "ControlDistanceResultType";
            this.ColumnControlDistance.DefaultStatus = Autodesk.Map.IM.Modules.Survey.API.SurveyControlDistanceResultType.NotCheckable;
            resources.ApplyResources(this.ColumnControlDistance, "ColumnControlDistance");
            this.ColumnControlDistance.Name = "ColumnControlDistance";
            this.ColumnControlDistance.ReadOnly = true;
            this.ColumnControlDistance.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnControlDistance.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ResultMeasurementCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridMeasurement);
            this.Name = "ResultMeasurementCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurement)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
