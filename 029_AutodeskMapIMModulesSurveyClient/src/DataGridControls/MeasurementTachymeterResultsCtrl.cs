/*
 * Shows tachymeter measurement results in one read-only grid with full-row selection and no user
 * adding or deleting of rows. The grid has an identifier, a field code, and then five columns (Vi,
 * Zi, Nabla, Wi, Gi) for each of distance, horizontal angle, vertical angle and height difference.
 * The designer part creates these columns, binds each to a row property by name and sets its
 * number format. The constructor then fills a shared custom-setting object with tooltips and unit
 * types, keyed by column index, and hands that object to the grid. InitializeComponent has to run
 * first, because the setup reads the column fields it creates.
 */
using System;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class MeasurementTachymeterResultsCtrl : System.Windows.Forms.UserControl
    {
        public MeasurementTachymeterResultsCtrl()
        {
            InitializeComponent();

            // In the designer the control returns here, so it never reaches the application
            // singleton or its data object.
            if (Autodesk.Map.IM.Forms.WpfControls.UIHelper.IsInDesignModeStatic)
            {
                return;
            }

            SetupSurveyCustomDataGridView();
        }

        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApp = WeakSingleton<SurveyApplication>.Instance;
            // The setting is looked up with the key 9 and this grid; the tooltip and unit arrays
            // below are changed in place on the object it returns.
            DataGridCustomSetting tachymeterSetup = surveyApp.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(9, dataGridMeasurementTachymeterResults);

            // Both arrays are indexed by each column's Index, which is its position in the
            // AddRange call. For example, ColumnGiDistance is seventh there, so it has index 6.
            // Users can reorder columns, but that only changes DisplayIndex, so these keys still
            // match.
            tachymeterSetup.ToolTipText[ColumnGiDistance.Index] = Properties.Resources.MeasurementTachymeterResultsColumnGiDistance;
            // Tooltips are set only for the Gi, Vi and Nabla columns of each group; the Wi and Zi
            // columns keep whatever the setting already holds.
            tachymeterSetup.ToolTipText[ColumnViDistance.Index] = Properties.Resources.MeasurementTachymeterResultsColumnViDistance;
            tachymeterSetup.ToolTipText[ColumnNablaDistance.Index] = Properties.Resources.MeasurementTachymeterResultsColumnNablaDistance;

            tachymeterSetup.ToolTipText[ColumnGiHzAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnGiHzAngle;
            tachymeterSetup.ToolTipText[ColumnViHzAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnViHzAngle;
            tachymeterSetup.ToolTipText[ColumnNablaHzAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnNablaHzAngle;

            tachymeterSetup.ToolTipText[ColumnGiVAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnGiVAngle;
            tachymeterSetup.ToolTipText[ColumnViVAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnViVAngle;
            tachymeterSetup.ToolTipText[ColumnNablaVAngle.Index] = Properties.Resources.MeasurementTachymeterResultsColumnNablaVAngle;

            tachymeterSetup.ToolTipText[ColumnGiHDifference.Index] = Properties.Resources.MeasurementTachymeterResultsColumnGiHDifference;
            tachymeterSetup.ToolTipText[ColumnViHDifference.Index] = Properties.Resources.MeasurementTachymeterResultsColumnViHDifference;
            tachymeterSetup.ToolTipText[ColumnNablaHDifference.Index] = Properties.Resources.MeasurementTachymeterResultsColumnNablaHDifference;

            // Within the distance and height-difference groups, Wi gets Distance, Gi, Vi and Nabla
            // get the GI coordinate-system distance type, and Zi gets the FA coordinate-system
            // type.
            tachymeterSetup.ColumnUnitType[ColumnWiDistance.Index] = GridColumnUnitType.Distance;
            tachymeterSetup.ColumnUnitType[ColumnGiDistance.Index] = GridColumnUnitType.Distance_GICoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnViDistance.Index] = GridColumnUnitType.Distance_GICoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnZiDistance.Index] = GridColumnUnitType.Distance_FACoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnNablaDistance.Index] = GridColumnUnitType.Distance_GICoordinateSystem;

            // The angle groups map differently: Gi, Vi and Nabla get Angle, while Wi keeps
            // Distance and Zi keeps the FA coordinate-system type.
            tachymeterSetup.ColumnUnitType[ColumnWiHzAngle.Index] = GridColumnUnitType.Distance;
            tachymeterSetup.ColumnUnitType[ColumnGiHzAngle.Index] = GridColumnUnitType.Angle;
            tachymeterSetup.ColumnUnitType[ColumnViHzAngle.Index] = GridColumnUnitType.Angle;
            tachymeterSetup.ColumnUnitType[ColumnZiHzAngle.Index] = GridColumnUnitType.Distance_FACoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnNablaHzAngle.Index] = GridColumnUnitType.Angle;

            tachymeterSetup.ColumnUnitType[ColumnWiVAngle.Index] = GridColumnUnitType.Distance;
            tachymeterSetup.ColumnUnitType[ColumnGiVAngle.Index] = GridColumnUnitType.Angle;
            tachymeterSetup.ColumnUnitType[ColumnViVAngle.Index] = GridColumnUnitType.Angle;
            tachymeterSetup.ColumnUnitType[ColumnZiVAngle.Index] = GridColumnUnitType.Distance_FACoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnNablaVAngle.Index] = GridColumnUnitType.Angle;

            tachymeterSetup.ColumnUnitType[ColumnWiHDifference.Index] = GridColumnUnitType.Distance;
            tachymeterSetup.ColumnUnitType[ColumnGiHDifference.Index] = GridColumnUnitType.Distance_GICoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnViHDifference.Index] = GridColumnUnitType.Distance_GICoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnZiHDifference.Index] = GridColumnUnitType.Distance_FACoordinateSystem;
            tachymeterSetup.ColumnUnitType[ColumnNablaHDifference.Index] = GridColumnUnitType.Distance_GICoordinateSystem;
            // The setting is assigned only after every tooltip and unit type is filled in, so the
            // grid receives the complete configuration at once.
            dataGridMeasurementTachymeterResults.DataGridCustomSetting = tachymeterSetup;
        }
    }

    partial class MeasurementTachymeterResultsCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Internal rather than private, so other classes in this assembly can reach the grid, for
        /// example to bind data to it.
        /// </summary>
        internal DataGridViewSurveyCustom dataGridMeasurementTachymeterResults;
        /// <summary>
        /// Bound to "Identifier" and frozen, so it stays visible while the wide measurement columns
        /// scroll horizontally.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFieldCode;
        /// <summary>
        /// Vi, Nabla and Gi columns show three decimals (N3), Zi columns show none (N0), and Wi
        /// columns show two (N2).
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnViDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZiDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWiDistance;
        /// <summary>
        /// Each Gi column closes its group and has a wider divider (3), which sets the four groups
        /// apart visually.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGiDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnViHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZiHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWiHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGiHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnViVAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZiVAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaVAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWiVAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGiVAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnViHDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZiHDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaHDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWiHDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGiHDifference;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here; the grid and its columns are released through
            // the control's own Controls collection in base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementTachymeterResultsCtrl));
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridMeasurementTachymeterResults = new CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnViDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZiDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWiDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGiDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnViHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZiHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWiHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGiHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnViVAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZiVAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaVAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWiVAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGiVAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnViHDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZiHDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaHDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWiHDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGiHDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTachymeterResults)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridMeasurementTachymeterResults
            // 
            this.dataGridMeasurementTachymeterResults.AllowUserToAddRows = false;
            this.dataGridMeasurementTachymeterResults.AllowUserToDeleteRows = false;
            this.dataGridMeasurementTachymeterResults.AllowUserToOrderColumns = true;
            this.dataGridMeasurementTachymeterResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridMeasurementTachymeterResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnViDistance,
            this.ColumnZiDistance,
            this.ColumnNablaDistance,
            this.ColumnWiDistance,
            this.ColumnGiDistance,
            this.ColumnViHzAngle,
            this.ColumnZiHzAngle,
            this.ColumnNablaHzAngle,
            this.ColumnWiHzAngle,
            this.ColumnGiHzAngle,
            this.ColumnViVAngle,
            this.ColumnZiVAngle,
            this.ColumnNablaVAngle,
            this.ColumnWiVAngle,
            this.ColumnGiVAngle,
            this.ColumnViHDifference,
            this.ColumnZiHDifference,
            this.ColumnNablaHDifference,
            this.ColumnWiHDifference,
            this.ColumnGiHDifference});
            resources.ApplyResources(this.dataGridMeasurementTachymeterResults, "dataGridMeasurementTachymeterResults");
            this.dataGridMeasurementTachymeterResults.FidPropertyName = "FID";
            this.dataGridMeasurementTachymeterResults.Name = "dataGridMeasurementTachymeterResults";
            this.dataGridMeasurementTachymeterResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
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
            // ColumnViDistance
            // 
            this.ColumnViDistance.DataPropertyName = "DistanceVI";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            this.ColumnViDistance.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnViDistance, "ColumnViDistance");
            this.ColumnViDistance.Name = "ColumnViDistance";
            this.ColumnViDistance.ReadOnly = true;
            // 
            // ColumnZiDistance
            // 
            this.ColumnZiDistance.DataPropertyName = "DistanceZI";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N0";
            this.ColumnZiDistance.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnZiDistance, "ColumnZiDistance");
            this.ColumnZiDistance.Name = "ColumnZiDistance";
            this.ColumnZiDistance.ReadOnly = true;
            // 
            // ColumnNablaDistance
            // 
            this.ColumnNablaDistance.DataPropertyName = "DistanceNABLA";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            this.ColumnNablaDistance.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnNablaDistance, "ColumnNablaDistance");
            this.ColumnNablaDistance.Name = "ColumnNablaDistance";
            this.ColumnNablaDistance.ReadOnly = true;
            // 
            // ColumnWiDistance
            // 
            this.ColumnWiDistance.DataPropertyName = "DistanceWI";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Format = "N2";
            dataGridViewCellStyle6.NullValue = null;
            this.ColumnWiDistance.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.ColumnWiDistance, "ColumnWiDistance");
            this.ColumnWiDistance.Name = "ColumnWiDistance";
            this.ColumnWiDistance.ReadOnly = true;
            // 
            // ColumnGiDistance
            // 
            this.ColumnGiDistance.DataPropertyName = "DistanceGI";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N3";
            this.ColumnGiDistance.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColumnGiDistance.DividerWidth = 3;
            resources.ApplyResources(this.ColumnGiDistance, "ColumnGiDistance");
            this.ColumnGiDistance.Name = "ColumnGiDistance";
            this.ColumnGiDistance.ReadOnly = true;
            // 
            // ColumnViHzAngle
            // 
            this.ColumnViHzAngle.DataPropertyName = "HzAngleVI";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N3";
            this.ColumnViHzAngle.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.ColumnViHzAngle, "ColumnViHzAngle");
            this.ColumnViHzAngle.Name = "ColumnViHzAngle";
            this.ColumnViHzAngle.ReadOnly = true;
            // 
            // ColumnZiHzAngle
            // 
            this.ColumnZiHzAngle.DataPropertyName = "HzAngleZI";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N0";
            this.ColumnZiHzAngle.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.ColumnZiHzAngle, "ColumnZiHzAngle");
            this.ColumnZiHzAngle.Name = "ColumnZiHzAngle";
            this.ColumnZiHzAngle.ReadOnly = true;
            // 
            // ColumnNablaHzAngle
            // 
            this.ColumnNablaHzAngle.DataPropertyName = "HzAngleNABLA";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N3";
            this.ColumnNablaHzAngle.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.ColumnNablaHzAngle, "ColumnNablaHzAngle");
            this.ColumnNablaHzAngle.Name = "ColumnNablaHzAngle";
            this.ColumnNablaHzAngle.ReadOnly = true;
            // 
            // ColumnWiHzAngle
            // 
            this.ColumnWiHzAngle.DataPropertyName = "HzAngleWI";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.Format = "N2";
            this.ColumnWiHzAngle.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.ColumnWiHzAngle, "ColumnWiHzAngle");
            this.ColumnWiHzAngle.Name = "ColumnWiHzAngle";
            this.ColumnWiHzAngle.ReadOnly = true;
            // 
            // ColumnGiHzAngle
            // 
            this.ColumnGiHzAngle.DataPropertyName = "HzAngleGI";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "N3";
            this.ColumnGiHzAngle.DefaultCellStyle = dataGridViewCellStyle12;
            this.ColumnGiHzAngle.DividerWidth = 3;
            resources.ApplyResources(this.ColumnGiHzAngle, "ColumnGiHzAngle");
            this.ColumnGiHzAngle.Name = "ColumnGiHzAngle";
            this.ColumnGiHzAngle.ReadOnly = true;
            // 
            // ColumnViVAngle
            // 
            this.ColumnViVAngle.DataPropertyName = "VAngleVI";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Format = "N3";
            this.ColumnViVAngle.DefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.ColumnViVAngle, "ColumnViVAngle");
            this.ColumnViVAngle.Name = "ColumnViVAngle";
            this.ColumnViVAngle.ReadOnly = true;
            // 
            // ColumnZiVAngle
            // 
            this.ColumnZiVAngle.DataPropertyName = "VAngleZI";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "N0";
            this.ColumnZiVAngle.DefaultCellStyle = dataGridViewCellStyle14;
            resources.ApplyResources(this.ColumnZiVAngle, "ColumnZiVAngle");
            this.ColumnZiVAngle.Name = "ColumnZiVAngle";
            this.ColumnZiVAngle.ReadOnly = true;
            // 
            // ColumnNablaVAngle
            // 
            this.ColumnNablaVAngle.DataPropertyName = "VAngleNABLA";
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle15.Format = "N3";
            this.ColumnNablaVAngle.DefaultCellStyle = dataGridViewCellStyle15;
            resources.ApplyResources(this.ColumnNablaVAngle, "ColumnNablaVAngle");
            this.ColumnNablaVAngle.Name = "ColumnNablaVAngle";
            this.ColumnNablaVAngle.ReadOnly = true;
            // 
            // ColumnWiVAngle
            // 
            this.ColumnWiVAngle.DataPropertyName = "VAngleWI";
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle16.Format = "N2";
            this.ColumnWiVAngle.DefaultCellStyle = dataGridViewCellStyle16;
            resources.ApplyResources(this.ColumnWiVAngle, "ColumnWiVAngle");
            this.ColumnWiVAngle.Name = "ColumnWiVAngle";
            this.ColumnWiVAngle.ReadOnly = true;
            // 
            // ColumnGiVAngle
            // 
            this.ColumnGiVAngle.DataPropertyName = "VAngleGI";
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle17.Format = "N3";
            this.ColumnGiVAngle.DefaultCellStyle = dataGridViewCellStyle17;
            this.ColumnGiVAngle.DividerWidth = 3;
            resources.ApplyResources(this.ColumnGiVAngle, "ColumnGiVAngle");
            this.ColumnGiVAngle.Name = "ColumnGiVAngle";
            this.ColumnGiVAngle.ReadOnly = true;
            // 
            // ColumnViHDifference
            // 
            this.ColumnViHDifference.DataPropertyName = "HeightDifferenceVI";
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle18.Format = "N3";
            this.ColumnViHDifference.DefaultCellStyle = dataGridViewCellStyle18;
            resources.ApplyResources(this.ColumnViHDifference, "ColumnViHDifference");
            this.ColumnViHDifference.Name = "ColumnViHDifference";
            this.ColumnViHDifference.ReadOnly = true;
            // 
            // ColumnZiHDifference
            // 
            this.ColumnZiHDifference.DataPropertyName = "HeightDifferenceZI";
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle19.Format = "N0";
            this.ColumnZiHDifference.DefaultCellStyle = dataGridViewCellStyle19;
            resources.ApplyResources(this.ColumnZiHDifference, "ColumnZiHDifference");
            this.ColumnZiHDifference.Name = "ColumnZiHDifference";
            this.ColumnZiHDifference.ReadOnly = true;
            // 
            // ColumnNablaHDifference
            // 
            this.ColumnNablaHDifference.DataPropertyName = "HeightDifferenceNABLA";
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle20.Format = "N3";
            this.ColumnNablaHDifference.DefaultCellStyle = dataGridViewCellStyle20;
            resources.ApplyResources(this.ColumnNablaHDifference, "ColumnNablaHDifference");
            this.ColumnNablaHDifference.Name = "ColumnNablaHDifference";
            this.ColumnNablaHDifference.ReadOnly = true;
            // 
            // ColumnWiHDifference
            // 
            this.ColumnWiHDifference.DataPropertyName = "HeightDifferenceWI";
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle21.Format = "N2";
            this.ColumnWiHDifference.DefaultCellStyle = dataGridViewCellStyle21;
            resources.ApplyResources(this.ColumnWiHDifference, "ColumnWiHDifference");
            this.ColumnWiHDifference.Name = "ColumnWiHDifference";
            this.ColumnWiHDifference.ReadOnly = true;
            // 
            // ColumnGiHDifference
            // 
            this.ColumnGiHDifference.DataPropertyName = "HeightDifferenceGI";
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle22.Format = "N3";
            this.ColumnGiHDifference.DefaultCellStyle = dataGridViewCellStyle22;
            resources.ApplyResources(this.ColumnGiHDifference, "ColumnGiHDifference");
            this.ColumnGiHDifference.Name = "ColumnGiHDifference";
            this.ColumnGiHDifference.ReadOnly = true;
            // 
            // MeasurementTachymeterResultsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridMeasurementTachymeterResults);
            this.Name = "MeasurementTachymeterResultsCtrl"; 
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTachymeterResults)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
