/*
 * Shows pairs of critical identical points in a grid that cannot be edited, with a context menu.
 * Each pair is a main and a child point with their E, N and H values, plus the distance between
 * them. The constructor builds the designer layout first. Outside design mode it then fetches the
 * custom grid setting for this grid from the SurveyApplication singleton. It fills in tooltips and
 * unit types keyed by column index and attaches that setting to the grid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Forms.WpfControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class CriticalIdenticalPointsCtrl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CriticalIdenticalPointsCtrl"/> class.
        /// </summary>
        public CriticalIdenticalPointsCtrl()
        {
            InitializeComponent();
            // Returns early in design mode, so the designer only builds the layout and never
            // reaches the application data object.
            if (UIHelper.IsInDesignModeStatic) return;
            SetupSurveyCustomDataGridView();            
        }

        /// <summary>
        /// Fills the setting by column index, so it depends on InitializeComponent having already
        /// added all nine columns in their final order.
        /// </summary>
        void SetupSurveyCustomDataGridView()
        {
            var app = WeakSingleton<SurveyApplication>.Instance;
            // The grid itself is passed in as its IDataGridCustomSetting, and the lookup is keyed
            // by the CriticalIdenticalPoints constant.
            var setting = app.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(DataGridCustomSettings.CriticalIdenticalPoints, (IDataGridCustomSetting)this.dataGridCriticalIdenticalPoints);
            setting.ToolTipText[this.ColumnMainE.Index] = Properties.Resources.CriticalIdenticalPointsMainEast;
            setting.ToolTipText[this.ColumnMainN.Index] = Properties.Resources.CriticalIdenticalPointsMainNorth;
            setting.ToolTipText[this.ColumnMainH.Index] = Properties.Resources.CriticalIdenticalPointsMainHeight;
            setting.ToolTipText[this.ColumnChildE.Index] = Properties.Resources.CriticalIdenticalPointsChildEast;
            setting.ToolTipText[this.ColumnChildN.Index] = Properties.Resources.CriticalIdenticalPointsChildNorth;
            setting.ToolTipText[this.ColumnChildH.Index] = Properties.Resources.CriticalIdenticalPointsChildHeight;
            setting.ToolTipText[this.ColumnDistancePoints.Index] = Properties.Resources.CriticalIdenticalPointsDistancePoints;
            // All seven numeric columns, meaning the six coordinates and the distance, are tagged
            // as distances. The two identifier columns get no tooltip or unit type here.
            setting.ColumnUnitType[this.ColumnMainE.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnMainN.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnMainH.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnChildE.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnChildN.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnChildH.Index] = GridColumnUnitType.Distance;
            setting.ColumnUnitType[this.ColumnDistancePoints.Index] = GridColumnUnitType.Distance;
            // Assigned last, so the grid receives the setting with its tooltips and unit types
            // already filled in.
            this.dataGridCriticalIdenticalPoints.DataGridCustomSetting = setting;
        }
    }
}
