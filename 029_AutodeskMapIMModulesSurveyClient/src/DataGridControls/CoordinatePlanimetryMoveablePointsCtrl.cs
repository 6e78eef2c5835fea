/*
 * Shows planimetry moveable points in one survey grid and, outside the designer, gives that grid a
 * custom setting. The constructor builds eight columns, then fetches this grid's setting from the
 * application's data object. It fills tooltips and distance unit types for East, North, Height,
 * StdE and StdN, and assigns the setting back. Unlike the altimetry grid, East, North, StdE and
 * StdN are editable here while Height is read-only.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class CoordinatePlanimetryMoveablePointsCtrl : UserControl
    {
        public CoordinatePlanimetryMoveablePointsCtrl()
        {
            // Columns must exist before the setup, because the setup indexes by each column's
            // Index.
            InitializeComponent();

            // In the designer, setup is skipped and no application singleton is touched.
            if (UIHelper.IsInDesignModeStatic)
                return;

            SetupSurveyCustomDataGridView();
        }

        /// <summary>
        /// Sets up the survey custom data grid view.
        /// </summary>
        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
            DataGridCustomSetting tempSetting = app.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(17, dataGridPlanimetryMoveablePoints);
            
            // Index follows the AddRange order (East 1, North 2, Height 3, StdE 4, StdN 5) and is
            // unaffected when users reorder columns. Identifier and both source columns get no
            // entry.
            tempSetting.ToolTipText[ColumnEast.Index] = Resources.CoordinateMoveablePointsColumnEast;
            tempSetting.ToolTipText[ColumnNorth.Index] = Resources.CoordinateMoveablePointsColumnNorth;
            tempSetting.ToolTipText[ColumnHeight.Index] = Resources.CoordinateMoveablePointsColumnHeight;
            tempSetting.ToolTipText[ColumnStdE.Index] = Resources.CoordinateMoveablePointsColumnStdEast;
            tempSetting.ToolTipText[ColumnStdN.Index] = Resources.CoordinateMoveablePointsColumnStdNorth;

            tempSetting.ColumnUnitType[ColumnEast.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnNorth.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnHeight.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnStdE.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnStdN.Index] = GridColumnUnitType.Distance;
            
            // Assigned last, so the grid gets the setting with all five columns filled.
            dataGridPlanimetryMoveablePoints.DataGridCustomSetting = tempSetting;
        }
    }
}
