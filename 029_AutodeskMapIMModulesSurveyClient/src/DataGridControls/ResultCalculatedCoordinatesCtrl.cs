/*
 * A read-only WinForms grid of calculated survey coordinates, with one row per point and grouped
 * numeric columns followed by a control-distance status image. InitializeComponent creates the
 * columns and binds each one by name to a property of the row objects. Outside design mode, the
 * constructor then fetches the shared custom setting for the Result_CalculatedCoord grid type. It
 * fills that setting's tooltips and unit types by column index and attaches it to the grid.
 */
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Forms.WpfControls;
using System.ComponentModel;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public class ResultCalculatedCoordinatesCtrl : UserControl
    {
        private IContainer components;
        /// <summary>
        /// Internal rather than private, so other code in the same assembly can reach the grid
        /// directly.
        /// </summary>
        internal DataGridViewSurveyCustom dataGridCalculatedCoordinates;
        private DataGridViewTextBoxColumn ColumnIdentifier;
        private DataGridViewTextBoxColumn ColumnFieldCode;
        private DataGridViewTextBoxColumn ColumnEast;
        private DataGridViewTextBoxColumn ColumnNorth;
        private DataGridViewTextBoxColumn ColumnHeight;
        private DataGridViewTextBoxColumn ColumnEMA;
        private DataGridViewTextBoxColumn ColumnEMB;
        private DataGridViewTextBoxColumn ColumnEMH;
        private DataGridViewTextBoxColumn ColumnEMBearing;
        private DataGridViewTextBoxColumn ColumnNA;
        private DataGridViewTextBoxColumn ColumnNB;
        private DataGridViewTextBoxColumn ColumnNH;
        private DataGridViewTextBoxColumn ColumnNBearing;
        private DataGridViewStatusImageColumn ColumnControlDistance;

        public ResultCalculatedCoordinatesCtrl()
        {
            // This must run before setup, because a column's Index stays -1 until the column has
            // been added to a grid.
            InitializeComponent();

            // Do not execute in design mode
            if (UIHelper.IsInDesignModeStatic)
                return;

            SetupSurveyCustomDataGridView();
        }

        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication application = WeakSingleton<SurveyApplication>.Instance;
            // The grid itself is passed, cast to IDataGridCustomSetting, together with the grid
            // type whose stored setting is wanted.
            DataGridCustomSetting setting = application.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(GridType.Result_CalculatedCoord, (IDataGridCustomSetting)dataGridCalculatedCoordinates);

            // Tooltips are keyed by each column's current index; the identifier, field code and
            // control-distance columns get none.
            setting.ToolTipText[this.ColumnEast.Index] = Resources.ResultCalculatedCoordinatesEast;
            setting.ToolTipText[this.ColumnNorth.Index] = Resources.ResultCalculatedCoordinatesNorth;
            setting.ToolTipText[this.ColumnHeight.Index] = Resources.ResultCalculatedCoordinatesHeight;
            setting.ToolTipText[this.ColumnEMA.Index] = Resources.ResultCalculatedCoordinatesEMA;
            setting.ToolTipText[this.ColumnEMB.Index] = Resources.ResultCalculatedCoordinatesEMB;
            setting.ToolTipText[this.ColumnEMH.Index] = Resources.ResultCalculatedCoordinatesEMH;
            setting.ToolTipText[this.ColumnEMBearing.Index] = Resources.ResultCalculatedCoordinatesEMBearing;
            setting.ToolTipText[this.ColumnNA.Index] = Resources.ResultCalculatedCoordinatesNA;
            setting.ToolTipText[this.ColumnNB.Index] = Resources.ResultCalculatedCoordinatesNB;
            setting.ToolTipText[this.ColumnNH.Index] = Resources.ResultCalculatedCoordinatesNH;
            setting.ToolTipText[this.ColumnNBearing.Index] = Resources.ResultCalculatedCoordinatesNBearing;

            // Nine columns are marked as Distance and the two bearing columns as Bearing; the text
            // and status columns get no unit type.
            setting.ColumnUnitType[this.ColumnEast.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnNorth.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnHeight.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnEMA.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnEMB.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnEMH.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnEMBearing.Index] = GridColumnUnitType.Bearing;
            setting.ColumnUnitType[this.ColumnNA.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnNB.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnNH.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnNBearing.Index] = GridColumnUnitType.Bearing;

            // The setting is assigned only after both index maps are filled.
            dataGridCalculatedCoordinates.DataGridCustomSetting = setting;
        }

        /// <summary>
        /// Disposes the designer container when disposing from code, then lets the base control
        /// release its child controls, including the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are configured between BeginInit/EndInit and inside a suspended layout. Numeric
        /// columns use format N3, so 1234.5 shows with three decimals, e.g. 1,234.500 under an
        /// English culture. The identifier column is frozen, and 3-pixel dividers after Height,
        /// EMBearing and NBearing visually separate the column groups.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle identifierStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ResultCalculatedCoordinatesCtrl));
            DataGridViewCellStyle fieldCodeStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle eastStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle northStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle heightStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle emaStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle embStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle emhStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle emBearingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle naStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle nbStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle nhStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle nBearingStyle = new DataGridViewCellStyle();
            this.dataGridCalculatedCoordinates = new DataGridViewSurveyCustom();
            this.ColumnIdentifier = new DataGridViewTextBoxColumn();
            this.ColumnFieldCode = new DataGridViewTextBoxColumn();
            this.ColumnEast = new DataGridViewTextBoxColumn();
            this.ColumnNorth = new DataGridViewTextBoxColumn();
            this.ColumnHeight = new DataGridViewTextBoxColumn();
            this.ColumnEMA = new DataGridViewTextBoxColumn();
            this.ColumnEMB = new DataGridViewTextBoxColumn();
            this.ColumnEMH = new DataGridViewTextBoxColumn();
            this.ColumnEMBearing = new DataGridViewTextBoxColumn();
            this.ColumnNA = new DataGridViewTextBoxColumn();
            this.ColumnNB = new DataGridViewTextBoxColumn();
            this.ColumnNH = new DataGridViewTextBoxColumn();
            this.ColumnNBearing = new DataGridViewTextBoxColumn();
            this.ColumnControlDistance = new DataGridViewStatusImageColumn();
            ((ISupportInitialize)(this.dataGridCalculatedCoordinates)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridCalculatedCoordinates
            // 
            this.dataGridCalculatedCoordinates.AllowUserToAddRows = false;
            this.dataGridCalculatedCoordinates.AllowUserToDeleteRows = false;
            this.dataGridCalculatedCoordinates.AllowUserToOrderColumns = true;
            this.dataGridCalculatedCoordinates.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridCalculatedCoordinates.Columns.AddRange(new DataGridViewColumn[] {
                this.ColumnIdentifier,
                this.ColumnFieldCode,
                this.ColumnEast,
                this.ColumnNorth,
                this.ColumnHeight,
                this.ColumnEMA,
                this.ColumnEMB,
                this.ColumnEMH,
                this.ColumnEMBearing,
                this.ColumnNA,
                this.ColumnNB,
                this.ColumnNH,
                this.ColumnNBearing,
                this.ColumnControlDistance});
            resources.ApplyResources(this.dataGridCalculatedCoordinates, "dataGridCalculatedCoordinates");
            this.dataGridCalculatedCoordinates.FidPropertyName = "FID";
            this.dataGridCalculatedCoordinates.Name = "dataGridCalculatedCoordinates";
            this.dataGridCalculatedCoordinates.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // ColumnIdentifier
            // 
            this.ColumnIdentifier.DataPropertyName = "Identifier";
            identifierStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.ColumnIdentifier.DefaultCellStyle = identifierStyle;
            this.ColumnIdentifier.DividerWidth = 3;
            this.ColumnIdentifier.Frozen = true;
            resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
            this.ColumnIdentifier.Name = "ColumnIdentifier";
            this.ColumnIdentifier.ReadOnly = true;
            // 
            // ColumnFieldCode
            // 
            this.ColumnFieldCode.DataPropertyName = "FieldCode";
            fieldCodeStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.ColumnFieldCode.DefaultCellStyle = fieldCodeStyle;
            resources.ApplyResources(this.ColumnFieldCode, "ColumnFieldCode");
            this.ColumnFieldCode.Name = "ColumnFieldCode";
            this.ColumnFieldCode.ReadOnly = true;
            // 
            // ColumnEast
            // 
            this.ColumnEast.DataPropertyName = "E";
            eastStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            eastStyle.Format = "N3";
            eastStyle.NullValue = null;
            this.ColumnEast.DefaultCellStyle = eastStyle;
            resources.ApplyResources(this.ColumnEast, "ColumnEast");
            this.ColumnEast.Name = "ColumnEast";
            this.ColumnEast.ReadOnly = true;
            // 
            // ColumnNorth
            // 
            this.ColumnNorth.DataPropertyName = "N";
            northStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            northStyle.Format = "N3";
            northStyle.NullValue = null;
            this.ColumnNorth.DefaultCellStyle = northStyle;
            resources.ApplyResources(this.ColumnNorth, "ColumnNorth");
            this.ColumnNorth.Name = "ColumnNorth";
            this.ColumnNorth.ReadOnly = true;
            // 
            // ColumnHeight
            // 
            this.ColumnHeight.DataPropertyName = "H";
            heightStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            heightStyle.Format = "N3";
            heightStyle.NullValue = null;
            this.ColumnHeight.DefaultCellStyle = heightStyle;
            this.ColumnHeight.DividerWidth = 3;
            resources.ApplyResources(this.ColumnHeight, "ColumnHeight");
            this.ColumnHeight.Name = "ColumnHeight";
            this.ColumnHeight.ReadOnly = true;
            // 
            // ColumnEMA
            // 
            this.ColumnEMA.DataPropertyName = "EMA";
            emaStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            emaStyle.Format = "N3";
            this.ColumnEMA.DefaultCellStyle = emaStyle;
            resources.ApplyResources(this.ColumnEMA, "ColumnEMA");
            this.ColumnEMA.Name = "ColumnEMA";
            this.ColumnEMA.ReadOnly = true;
            // 
            // ColumnEMB
            // 
            this.ColumnEMB.DataPropertyName = "EMB";
            embStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            embStyle.Format = "N3";
            this.ColumnEMB.DefaultCellStyle = embStyle;
            resources.ApplyResources(this.ColumnEMB, "ColumnEMB");
            this.ColumnEMB.Name = "ColumnEMB";
            this.ColumnEMB.ReadOnly = true;
            // 
            // ColumnEMH
            // 
            this.ColumnEMH.DataPropertyName = "EMH";
            emhStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            emhStyle.Format = "N3";
            this.ColumnEMH.DefaultCellStyle = emhStyle;
            resources.ApplyResources(this.ColumnEMH, "ColumnEMH");
            this.ColumnEMH.Name = "ColumnEMH";
            this.ColumnEMH.ReadOnly = true;
            // 
            // ColumnEMBearing
            // 
            this.ColumnEMBearing.DataPropertyName = "EMBEARING";
            emBearingStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            emBearingStyle.Format = "N3";
            this.ColumnEMBearing.DefaultCellStyle = emBearingStyle;
            this.ColumnEMBearing.DividerWidth = 3;
            resources.ApplyResources(this.ColumnEMBearing, "ColumnEMBearing");
            this.ColumnEMBearing.Name = "ColumnEMBearing";
            this.ColumnEMBearing.ReadOnly = true;
            // 
            // ColumnNA
            // 
            this.ColumnNA.DataPropertyName = "NA";
            naStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            naStyle.Format = "N3";
            this.ColumnNA.DefaultCellStyle = naStyle;
            resources.ApplyResources(this.ColumnNA, "ColumnNA");
            this.ColumnNA.Name = "ColumnNA";
            this.ColumnNA.ReadOnly = true;
            // 
            // ColumnNB
            // 
            this.ColumnNB.DataPropertyName = "NB";
            nbStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            nbStyle.Format = "N3";
            this.ColumnNB.DefaultCellStyle = nbStyle;
            resources.ApplyResources(this.ColumnNB, "ColumnNB");
            this.ColumnNB.Name = "ColumnNB";
            this.ColumnNB.ReadOnly = true;
            // 
            // ColumnNH
            // 
            this.ColumnNH.DataPropertyName = "NH";
            nhStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            nhStyle.Format = "N3";
            this.ColumnNH.DefaultCellStyle = nhStyle;
            resources.ApplyResources(this.ColumnNH, "ColumnNH");
            this.ColumnNH.Name = "ColumnNH";
            this.ColumnNH.ReadOnly = true;
            // 
            // ColumnNBearing
            // 
            this.ColumnNBearing.DataPropertyName = "NBEARING";
            nBearingStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            nBearingStyle.Format = "N3";
            this.ColumnNBearing.DefaultCellStyle = nBearingStyle;
            this.ColumnNBearing.DividerWidth = 3;
            resources.ApplyResources(this.ColumnNBearing, "ColumnNBearing");
            this.ColumnNBearing.Name = "ColumnNBearing";
            this.ColumnNBearing.ReadOnly = true;
            // 
            // ColumnControlDistance
            // 
            this.ColumnControlDistance.DataPropertyName = "ControlDistanceResultType";
            this.ColumnControlDistance.DefaultStatus = SurveyControlDistanceResultType.None;
            resources.ApplyResources(this.ColumnControlDistance, "ColumnControlDistance");
            this.ColumnControlDistance.Name = "ColumnControlDistance";
            this.ColumnControlDistance.ReadOnly = true;
            this.ColumnControlDistance.Resizable = DataGridViewTriState.True;
            this.ColumnControlDistance.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // ResultCalculatedCoordinatesCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dataGridCalculatedCoordinates);
            this.Name = "ResultCalculatedCoordinatesCtrl";
            ((ISupportInitialize)(this.dataGridCalculatedCoordinates)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
