/*
 * Shows altimetry moveable points in one survey grid and, outside the designer, gives that grid a
 * custom setting. The constructor first builds the columns, then fetches the setting for this grid
 * from the application's data object. It fills tooltips and distance unit types for the East,
 * North, Height and StdH columns and assigns the setting back to the grid.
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
    public partial class CoordinateAltimetryMoveablePointsCtrl : UserControl
    {
        public CoordinateAltimetryMoveablePointsCtrl()
        {
            // Must run before the setup, because the setup reads each column's Index, which is set
            // only once the columns are added.
            InitializeComponent();

            // In design mode the control stops after building its columns and never touches the
            // application singleton.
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
            DataGridCustomSetting tempSetting = app.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(20, dataGridAltimetryMoveablePoints);
            
            // Entries are keyed by Index, the position from the AddRange order (East 1, North 2,
            // Height 3, StdH 4). A user reordering columns changes DisplayIndex, not Index, so the
            // entries stay attached.
            tempSetting.ToolTipText[ColumnEast.Index] = Resources.CoordinateAltMoveablePointsColumnEast;
            tempSetting.ToolTipText[ColumnNorth.Index] = Resources.CoordinateAltMoveablePointsColumnNorth;
            tempSetting.ToolTipText[ColumnHeight.Index] = Resources.CoordinateAltMoveablePointsColumnHeight;
            tempSetting.ToolTipText[ColumnStdH.Index] = Resources.CoordinateAltMoveablePointsColumnStdHeight;

            tempSetting.ColumnUnitType[ColumnEast.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnNorth.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnHeight.Index] = GridColumnUnitType.Distance;
            tempSetting.ColumnUnitType[ColumnStdH.Index] = GridColumnUnitType.Distance;
            
            // Assigned only after every entry is filled, so the grid gets the complete setting.
            dataGridAltimetryMoveablePoints.DataGridCustomSetting = tempSetting;
        }
    }
}
