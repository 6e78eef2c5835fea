/*
 * Edits the width and decimal places of one grid column setting, and is the base for dialogs that
 * add unit pickers. The caller sets ColumnSetting, which shows the decimals and lets ShowUnits
 * show units, and sets CurrentWidth. After OK it reads ColumnSetting, whose getter writes width,
 * decimals and, through ReadUnits, units onto the same object it was given. The setter must run
 * before the getter. Help opens the survey grid format help topic and reports any error in an
 * exception dialog.
 */
namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm
{
    using System;
    using System.Windows.Forms;
    using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
    using Autodesk.Map.IM.Modules.Survey.Client.Properties;
    using Autodesk.Map.IM.Modules.Survey.Client.Utils;

    /// <summary>
    /// Format dialog of a number column without unit: its width and its decimal places.
    /// </summary>
    public class FormatNoUnitColumnForm : Form, IFormatColumnForm
    {
        /// <summary>
        /// The object passed to the setter; the getter modifies and returns this same instance.
        /// </summary>
        private DataGridCustomColumnSetting gridColumnSetting;

        /// <summary>
        /// Width range is 0–2000 pixels, and CurrentWidth clamps into it.
        /// </summary>
        protected readonly NumericUpDown numericUpDownWidth = new NumericUpDown { Minimum = 0, Maximum = 2000 };

        /// <summary>
        /// Decimal places range is 0–10; the ColumnSetting setter clamps into it, e.g. a stored 12
        /// shows as 10.
        /// </summary>
        protected readonly NumericUpDown numericUpDownDecimal = new NumericUpDown { Minimum = 0, Maximum = 10 };

        /// <summary>
        /// Children are laid out top to bottom in insertion order, and derived dialogs insert their
        /// own controls into this panel.
        /// </summary>
        protected readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public FormatNoUnitColumnForm()
        {
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button buttonHelp = new Button { Text = "Help" };
            buttonHelp.Click += ButtonHelp_Click;
            // This order gives the indexes 0–6 that derived forms use to insert controls before
            // the buttons.
            panel.Controls.AddRange(new Control[] { new Label { Text = "Width (pixel):" }, numericUpDownWidth, new Label { Text = "Decimal places:" }, numericUpDownDecimal, buttonOk, buttonCancel, buttonHelp });
            Controls.Add(panel);
            // Enter and Esc close the dialog as OK or Cancel through the buttons' DialogResult.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Gets the setting with the entered width and decimals, or sets the setting to edit.</summary>
        public DataGridCustomColumnSetting ColumnSetting
        {
            get
            {
                // Each read copies the current box values into the stored setting, so the width
                // written is the clamped value shown.
                gridColumnSetting.Width = Convert.ToInt32(numericUpDownWidth.Value);
                gridColumnSetting.DecimalPlaces = Convert.ToInt32(numericUpDownDecimal.Value);
                ReadUnits(gridColumnSetting);
                return gridColumnSetting;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                gridColumnSetting = value;
                // Clamping avoids the exception NumericUpDown throws for a Value outside
                // Minimum..Maximum. The width is not taken from the setting here; CurrentWidth
                // supplies it.
                numericUpDownDecimal.Value = Math.Min(numericUpDownDecimal.Maximum, Math.Max(numericUpDownDecimal.Minimum, Convert.ToDecimal(value.DecimalPlaces)));
                // Derived forms show their units only after the setting is stored.
                ShowUnits(gridColumnSetting);
            }
        }

        /// <summary>Sets the width shown, kept within the range of the width box.</summary>
        public int CurrentWidth
        {
            // Negative widths become 0 and widths over 2000 become 2000, e.g. 2500 shows as 2000.
            set { numericUpDownWidth.Value = Math.Min(numericUpDownWidth.Maximum, Math.Max(numericUpDownWidth.Minimum, Convert.ToDecimal(Math.Max(value, 0)))); }
        }

        /// <summary>Writes the chosen unit(s) onto the setting; a column without unit has none.</summary>
        protected virtual void ReadUnits(DataGridCustomColumnSetting setting)
        {
        }

        /// <summary>Shows the setting's unit(s); a column without unit has none.</summary>
        protected virtual void ShowUnits(DataGridCustomColumnSetting setting)
        {
        }

        private void ButtonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Resources.Help_SurveyDataGridFormat);
            }
            catch (Exception ex)
            {
                // Any failure opening help is shown in a dialog instead of escaping the click
                // handler.
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
    }
}
