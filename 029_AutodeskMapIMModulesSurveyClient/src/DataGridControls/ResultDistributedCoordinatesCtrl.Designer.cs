using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Zeigt die neuberechneten Koordinaten auf den Ergebnispunkten.
    /// </summary>
    public class ResultDistributedCoordinatesCtrl : System.Windows.Forms.UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultDistributedCoordinatesCtrl"/> class.
        /// </summary>
        public ResultDistributedCoordinatesCtrl()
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
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;
            DataGridCustomSetting customSettings =
                surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(GridSettingModelType.DistributedCoordinates, dataGridDistributedCoordinates);
            customSettings.ToolTipText[ColumnEast.Index] = Resources.DistributedCoordinatesCoordinatesEast;
            customSettings.ToolTipText[ColumnNorth.Index] = Resources.DistributedCoordinatesCoordinatesNorth;
            customSettings.ToolTipText[ColumnHeight.Index] = Resources.DistributedCoordinatesCoordinatesHeight;

            customSettings.ColumnUnitType[ColumnEast.Index] = GridColumnUnitType.CoordinatesUnit;
            customSettings.ColumnUnitType[ColumnNorth.Index] = GridColumnUnitType.CoordinatesUnit;
            customSettings.ColumnUnitType[ColumnHeight.Index] = GridColumnUnitType.CoordinatesUnit;
            dataGridDistributedCoordinates.DataGridCustomSetting = customSettings;
        }

        /// <summary>
        /// This method handles the DataGridHighlightEvents.
        /// If the data row should be highlighted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridHighlightEventArgs"/> instance containing the event data.</param>
        public void CheckHighlight(object sender, DataGridHighlightEventArgs e)
        {
            if (dataGridDistributedCoordinates == null ||
              e.Row < 0)
                return;
            SurveyDistributions surveyDistributions = dataGridDistributedCoordinates.DataSource as SurveyDistributions;
            if (surveyDistributions == null)
                return;

            SurveyDistribution currentSurveyDistribution = surveyDistributions[e.Row];
            DistributionColum columNumber = (DistributionColum)e.ColumnEnum;
            switch (columNumber)
            {
                case DistributionColum.Identifier:
                    {
                        e.EnableHighlight = !currentSurveyDistribution.UseIdentifier;
                    }
                    break;
            }
        }

        #region Dispose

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ResultDistributedCoordinatesCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 =
                new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 =
                new System.Windows.Forms.DataGridViewCellStyle();
            dataGridDistributedCoordinates = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDistributePlani = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnDistributeHeight = new  System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnNew = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnDocument = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFeatureClass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DistDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTopobaseUser = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSuccess = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnFailedMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridDistributedCoordinates)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridDistributedCoordinates
            // 
            this.dataGridDistributedCoordinates.AllowUserToAddRows = false;
            this.dataGridDistributedCoordinates.AllowUserToDeleteRows = false;
            this.dataGridDistributedCoordinates.AllowUserToOrderColumns = true;
            this.dataGridDistributedCoordinates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridDistributedCoordinates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnEast,
            this.ColumnNorth,
            this.ColumnHeight,
            this.ColumnDistributePlani,
            this.ColumnDistributeHeight,
            this.ColumnNew,
            this.ColumnDocument,
            this.ColumnFeatureClass,
            this.DistDateTime,
            this.ColumnTopobaseUser,
            this.ColumnSuccess,
            this.ColumnFailedMessage});
            resources.ApplyResources(this.dataGridDistributedCoordinates, "dataGridDistributedCoordinates");
            this.dataGridDistributedCoordinates.FidPropertyName = "FID";
            this.dataGridDistributedCoordinates.Name = "dataGridDistributedCoordinates";
            this.dataGridDistributedCoordinates.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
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
            this.ColumnIdentifier.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnFieldCode
            // 
            this.ColumnFieldCode.DataPropertyName = "PointNumber";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnFieldCode.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnFieldCode.DividerWidth = 3;
            resources.ApplyResources(this.ColumnFieldCode, "ColumnFieldCode");
            this.ColumnFieldCode.Name = "ColumnFieldCode";
            this.ColumnFieldCode.ReadOnly = true;
            // 
            // ColumnEast
            // 
            this.ColumnEast.DataPropertyName = "E";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            dataGridViewCellStyle3.NullValue = null;
            this.ColumnEast.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnEast, "ColumnEast");
            this.ColumnEast.Name = "ColumnEast";
            this.ColumnEast.ReadOnly = true;
            // 
            // ColumnNorth
            // 
            this.ColumnNorth.DataPropertyName = "N";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N3";
            this.ColumnNorth.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnNorth, "ColumnNorth");
            this.ColumnNorth.Name = "ColumnNorth";
            this.ColumnNorth.ReadOnly = true;
            // 
            // ColumnHeight
            // 
            this.ColumnHeight.DataPropertyName = "H";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            this.ColumnHeight.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnHeight.DividerWidth = 3;
            resources.ApplyResources(this.ColumnHeight, "ColumnHeight");
            this.ColumnHeight.Name = "ColumnHeight";
            this.ColumnHeight.ReadOnly = true;
            // 
            // ColumnDistributePlani
            // 
            this.ColumnDistributePlani.DataPropertyName = "DistributedPlanimetry";
            resources.ApplyResources(this.ColumnDistributePlani, "ColumnDistributePlani");
            this.ColumnDistributePlani.Name = "ColumnDistributePlani";
            this.ColumnDistributePlani.ReadOnly = true;
            this.ColumnDistributePlani.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnDistributeHeight
            // 
            this.ColumnDistributeHeight.DataPropertyName = "DistributedHeight";
            resources.ApplyResources(this.ColumnDistributeHeight, "ColumnDistributeHeight");
            this.ColumnDistributeHeight.Name = "ColumnDistributeHeight";
            this.ColumnDistributeHeight.ReadOnly = true;
            this.ColumnDistributeHeight.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnDistributeHeight.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnNew
            // 
            this.ColumnNew.DataPropertyName = "NewPoint";
            this.ColumnNew.DividerWidth = 3;
            resources.ApplyResources(this.ColumnNew, "ColumnNew");
            this.ColumnNew.Name = "ColumnNew";
            this.ColumnNew.ReadOnly = true;
            this.ColumnNew.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnNew.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnDocument
            // 
            this.ColumnDocument.DataPropertyName = "DocumentName";
            resources.ApplyResources(this.ColumnDocument, "ColumnDocument");
            this.ColumnDocument.Name = "ColumnDocument";
            this.ColumnDocument.ReadOnly = true;
            // 
            // ColumnFeatureClass
            // 
            this.ColumnFeatureClass.DataPropertyName = "FeatureClassName";
            resources.ApplyResources(this.ColumnFeatureClass, "ColumnFeatureClass");
            this.ColumnFeatureClass.Name = "ColumnFeatureClass";
            this.ColumnFeatureClass.ReadOnly = true;
            // 
            // DistDateTime
            // 
            this.DistDateTime.DataPropertyName = "DistDateTime";
            dataGridViewCellStyle6.Format = "g";
            dataGridViewCellStyle6.NullValue = null;
            this.DistDateTime.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.DistDateTime, "DistDateTime");
            this.DistDateTime.Name = "DistDateTime";
            this.DistDateTime.ReadOnly = true;
            // 
            // ColumnTopobaseUser
            // 
            this.ColumnTopobaseUser.DataPropertyName = "TopobaseUser";
            resources.ApplyResources(this.ColumnTopobaseUser, "ColumnTopobaseUser");
            this.ColumnTopobaseUser.Name = "ColumnTopobaseUser";
            this.ColumnTopobaseUser.ReadOnly = true;
            // 
            // ColumnSuccess
            // 
            this.ColumnSuccess.DataPropertyName = "InsertSuccessful";
            resources.ApplyResources(this.ColumnSuccess, "ColumnSuccess");
            this.ColumnSuccess.Name = "ColumnSuccess";
            this.ColumnSuccess.ReadOnly = true;
            this.ColumnSuccess.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnSuccess.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnFailedMessage
            // 
            this.ColumnFailedMessage.DataPropertyName = "FailedMessage";
            resources.ApplyResources(this.ColumnFailedMessage, "ColumnFailedMessage");
            this.ColumnFailedMessage.Name = "ColumnFailedMessage";
            this.ColumnFailedMessage.ReadOnly = true;
            // 
            // ResultDistributedCoordinatesCtrl
            // 
            this.Controls.Add(this.dataGridDistributedCoordinates);
            this.Name = "ResultDistributedCoordinatesCtrl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.dataGridDistributedCoordinates)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        internal Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom dataGridDistributedCoordinates;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFieldCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeight;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnDistributePlani;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnDistributeHeight;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnNew;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDocument;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFeatureClass;
        private System.Windows.Forms.DataGridViewTextBoxColumn DistDateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTopobaseUser;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnSuccess;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFailedMessage;

        #endregion

        #region Private Enum
        internal enum DistributionColum
        {
            Identifier = 0,
            Document = 1,
            FeatureClass = 2,
        }

        #endregion
    }
}
