/*
 * Sets up a read-only grid of moveable-point results and attaches a shared custom grid setting
 * that supplies per-column tooltips and unit types. The designer part supplies the grid's sixteen
 * bound columns. The constructor runs the designer initialization first, so the columns exist and
 * have their indexes before the setting is filled. The setting is looked up from the survey
 * application's data object by a numeric key and the grid itself. It is handed back to the grid
 * only after all entries are written.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Collections;
using Autodesk.Map.IM.DataModel;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.ObjectBinding;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Result control for moveable points
    /// </summary>
    public partial class ResultMoveablePointCtrl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultMoveablePointCtrl"/> class.
        /// </summary>
        public ResultMoveablePointCtrl()
        {
            // Must come first, because SetupSurveyCustomDataGridView reads column Index values,
            // which exist only once the columns are added to the grid here.
            InitializeComponent();

            // In the designer the constructor returns here, so the survey application singleton is
            // never touched and the grid keeps only its designer-defined columns.
            if (UIHelper.IsInDesignModeStatic)
            {
                return;
            }

            SetupSurveyCustomDataGridView();
        }

        /// <summary>
        /// Setups the survey custom data grid view.
        /// </summary>
        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApp = WeakSingleton<SurveyApplication>.Instance;
            // Entries in this setting are keyed by each column's Index, its position in the
            // Columns collection, which stays fixed when the user drags columns to reorder them.
            DataGridCustomSetting groupSettings = surveyApp.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(26, dataGridMoveablePointResults);

            // Identifier and the three WI columns receive no tooltip here; every other value
            // column gets its own resource text.
            groupSettings.ToolTipText[ColumnGINorth.Index] = Properties.Resources.ResultMoveablePointsGINorth;
            groupSettings.ToolTipText[ColumnGIEast.Index] = Properties.Resources.ResultMoveablePointsGIEast;
            groupSettings.ToolTipText[ColumnGIHeight.Index] = Properties.Resources.ResultMoveablePointsGIHeight;
            groupSettings.ToolTipText[ColumnVINorth.Index] = Properties.Resources.ResultMoveablePointsVINorth;
            groupSettings.ToolTipText[ColumnVIEast.Index] = Properties.Resources.ResultMoveablePointsVIEast;
            groupSettings.ToolTipText[ColumnVIHeight.Index] = Properties.Resources.ResultMoveablePointsVIHeight;
            groupSettings.ToolTipText[ColumnZINorth.Index] = Properties.Resources.ResultMoveablePointsZINorth;
            groupSettings.ToolTipText[ColumnZIEast.Index] = Properties.Resources.ResultMoveablePointsZIEast;
            groupSettings.ToolTipText[ColumnZIHeight.Index] = Properties.Resources.ResultMoveablePointsZIHeight;
            groupSettings.ToolTipText[ColumnNablaNorth.Index] = Properties.Resources.ResultMoveablePointsNablaNorth;
            groupSettings.ToolTipText[ColumnNablaEast.Index] = Properties.Resources.ResultMoveablePointsNablaEast;
            groupSettings.ToolTipText[ColumnNablaHeight.Index] = Properties.Resources.ResultMoveablePointsNablaHeight;


            // WI columns are marked Distance, ZI columns Numeric, and the GI, VI and Nabla columns
            // SevenDigits.
            groupSettings.ColumnUnitType[ColumnWINorth.Index] = GridColumnUnitType.Distance;
            groupSettings.ColumnUnitType[ColumnWIEast.Index] = GridColumnUnitType.Distance;
            groupSettings.ColumnUnitType[ColumnWIHeight.Index] = GridColumnUnitType.Distance;

            groupSettings.ColumnUnitType[ColumnGINorth.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnGIEast.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnGIHeight.Index] = GridColumnUnitType.SevenDigits;

            groupSettings.ColumnUnitType[ColumnVINorth.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnVIEast.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnVIHeight.Index] = GridColumnUnitType.SevenDigits;

            groupSettings.ColumnUnitType[ColumnZINorth.Index] = GridColumnUnitType.Numeric;
            groupSettings.ColumnUnitType[ColumnZIEast.Index] = GridColumnUnitType.Numeric;
            groupSettings.ColumnUnitType[ColumnZIHeight.Index] = GridColumnUnitType.Numeric;

            groupSettings.ColumnUnitType[ColumnNablaNorth.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnNablaEast.Index] = GridColumnUnitType.SevenDigits;
            groupSettings.ColumnUnitType[ColumnNablaHeight.Index] = GridColumnUnitType.SevenDigits;

            // Assigned last, once every tooltip and unit type entry is in place.
            dataGridMoveablePointResults.DataGridCustomSetting = groupSettings;
        }
    }
}
