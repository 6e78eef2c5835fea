/*
 * Adds a length unit picker to the number-column format dialog. The constructor places a unit
 * label and drop-down among the base panel's controls. The base ColumnSetting setter then calls
 * ShowUnits to bind the drop-down to the setting's UnitLength, and its getter calls ReadUnits to
 * copy the chosen unit back onto the setting.
 */
namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm
{
    using System.Windows.Forms;
    using Autodesk.Map.IM.Data.UnitSupport;
    using Autodesk.Map.IM.Modules.Survey.API;
    using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;

    /// <summary>
    /// Format dialog of a distance column: width, decimal places and length unit.
    /// </summary>
    public class FormatLengthColumnForm : FormatNoUnitColumnForm
    {
        private readonly ComboBox comboBoxUnitLength = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public FormatLengthColumnForm()
        {
            // The unit goes after the decimal places, before the buttons.
            Label labelUnit = new Label { Text = "Unit:" };
            panel.Controls.Add(labelUnit);
            // Panel children 0–3 are the two labels and two number boxes. Index 4 puts the unit
            // label right after the decimal places, so the OK, Cancel and Help buttons move behind
            // the unit.
            panel.Controls.SetChildIndex(labelUnit, 4);
            panel.Controls.Add(comboBoxUnitLength);
            panel.Controls.SetChildIndex(comboBoxUnitLength, 5);
            comboBoxUnitLength.DataSource = new TranslatedSurveyDistanceUnit();
            comboBoxUnitLength.ValueMember = "EnumObject";
            comboBoxUnitLength.DisplayMember = "Name";
        }

        protected override void ReadUnits(DataGridCustomColumnSetting setting)
        {
            // With nothing selected, the setting keeps the unit it already had.
            if (comboBoxUnitLength.SelectedValue != null)
            {
                setting.UnitLength = (MeasuringUnit)comboBoxUnitLength.SelectedValue;
            }
        }

        protected override void ShowUnits(DataGridCustomColumnSetting setting)
        {
            // Clearing first stops a repeated ColumnSetting assignment from adding a second
            // SelectedValue binding, which WinForms rejects with an exception.
            comboBoxUnitLength.DataBindings.Clear();
            comboBoxUnitLength.DataBindings.Add("SelectedValue", setting, "UnitLength");
        }
    }
}
