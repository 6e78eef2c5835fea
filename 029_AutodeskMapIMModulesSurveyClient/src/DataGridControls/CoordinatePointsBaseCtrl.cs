/*
 * Builds a grid of point coordinates with six bound text columns. Once a grid name is assigned, it
 * attaches that grid's stored custom setting, adding tooltips and distance unit types for the
 * east, north and height columns. The constructor creates the columns in a fixed order, so the
 * column indexes used by the GridName setter stay stable. Derived controls set GridName in their
 * constructors and may make the coordinate columns read-only.
 */
using System.Windows.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Grid of field point coordinates (identifier, east, north, height, source) shared by the
    /// fix point and new point tabs of the coordinate dialog. Setting <see cref="GridName"/> loads
    /// that grid's stored column settings.
    /// </summary>
    public class CoordinatePointsBaseCtrl : UserControl
    {
        internal DataGridViewSurveyCustom dataGridMain;
        internal DataGridViewTextBoxColumn ColumnIdentifier;
        internal DataGridViewTextBoxColumn ColumnEast;
        internal DataGridViewTextBoxColumn ColumnNorth;
        internal DataGridViewTextBoxColumn ColumnHeight;
        internal DataGridViewTextBoxColumn ColumnSourceDocument;
        internal DataGridViewTextBoxColumn ColumnSourceFeatureClass;

        /// <summary>
        /// Backing store of GridName; it is stored even in design mode, where no setting is loaded.
        /// </summary>
        private SurveyApplication.GridNames gridName;

        public CoordinatePointsBaseCtrl()
        {
            // With AutoGenerateColumns off, only the six columns added below appear, each filled
            // from its DataPropertyName.
            dataGridMain = new DataGridViewSurveyCustom { Name = "dataGridMain", Dock = DockStyle.Fill, AutoGenerateColumns = false, FidPropertyName = "FID" };
            ColumnIdentifier = Column("ColumnIdentifier", "Identifier", "Identifier");
            ColumnEast = Column("ColumnEast", "E", "East");
            ColumnNorth = Column("ColumnNorth", "N", "North");
            ColumnHeight = Column("ColumnHeight", "H", "Height");
            ColumnSourceDocument = Column("ColumnSourceDocument", "DocumentName", "Document");
            ColumnSourceFeatureClass = Column("ColumnSourceFeatureClass", "FeatureClassName", "Feature class");
            // This order fixes column indexes 0–5, which the GridName setter uses to address
            // tooltips and unit types.
            dataGridMain.Columns.AddRange(new DataGridViewColumn[] { ColumnIdentifier, ColumnEast, ColumnNorth, ColumnHeight, ColumnSourceDocument, ColumnSourceFeatureClass });
            // Identifier and source columns are always read-only. Coordinates stay editable unless
            // SetCoordinateColumnsReadOnly is called.
            ColumnIdentifier.ReadOnly = true;
            ColumnSourceDocument.ReadOnly = true;
            ColumnSourceFeatureClass.ReadOnly = true;
            Controls.Add(dataGridMain);
        }

        /// <summary>
        /// Creates a text column named name, bound to the data member property and captioned
        /// header.
        /// </summary>
        private static DataGridViewTextBoxColumn Column(string name, string property, string header)
        {
            return new DataGridViewTextBoxColumn { Name = name, DataPropertyName = property, HeaderText = header };
        }

        /// <summary>
        /// The grid these points are shown in; its stored settings (widths, units, tooltips) are
        /// applied to the grid when it is set.
        /// </summary>
        internal virtual SurveyApplication.GridNames GridName
        {
            get { return gridName; }
            set
            {
                gridName = value;
                // In design mode only the name is kept; nothing is read from the survey
                // application.
                if (UIHelper.IsInDesignModeStatic)
                    return;

                SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
                // The stored setting is looked up by the enum's integer value, together with this
                // grid control.
                DataGridCustomSetting setting = app.DataObject.DataGridCustomSettings.GetDataGridCustomSetting((int)value, dataGridMain);
                // Tooltips and unit types are keyed by column index and filled in before the
                // setting is assigned, so the grid receives them together with the stored
                // settings.
                setting.ToolTipText[ColumnEast.Index] = Resources.EastCoordinateColumn;
                setting.ToolTipText[ColumnNorth.Index] = Resources.NorthCoordinateColumn;
                setting.ToolTipText[ColumnHeight.Index] = Resources.HeightColumn;
                setting.ColumnUnitType[ColumnEast.Index] = GridColumnUnitType.Distance;
                setting.ColumnUnitType[ColumnNorth.Index] = GridColumnUnitType.Distance;
                setting.ColumnUnitType[ColumnHeight.Index] = GridColumnUnitType.Distance;
                // Assigned last, so the grid only ever gets the completed setting.
                dataGridMain.DataGridCustomSetting = setting;
            }
        }

        /// <summary>Fixed coordinates are shown, not edited.</summary>
        protected void SetCoordinateColumnsReadOnly()
        {
            // Together with the constructor, this leaves every column of the grid read-only.
            ColumnEast.ReadOnly = true;
            ColumnNorth.ReadOnly = true;
            ColumnHeight.ReadOnly = true;
        }
    }
}
