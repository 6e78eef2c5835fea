/*
 * Tests DataGridViewSurveyCustom with a DataGridCustomSettings store in an in-memory database,
 * using a two-column grid bound to one Row and hosted on a form. A setting is fetched for grid
 * number 7, its column 1 is marked as a length, and the setting is then assigned to the grid. The
 * tests check how this changes the column's format string and displayed value, and that a setting
 * built for another grid or column count is refused. They also check that the length format dialog
 * writes onto the column setting, and that a right-click on a header appends format entries to the
 * grid's menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm;
using Xunit;

namespace Tests.SurveyClient
{
    /// <summary>The survey grids (CustomDataGrid): values stored in the document's units, shown in each column's chosen unit and format.</summary>
    public class SurveyGridTests : IDisposable
    {
        /// <summary>
        /// Bound row type; the DataPropertyName of each grid column must match one of these
        /// property names.
        /// </summary>
        public class Row
        {
            public string Identifier { get; set; }
            public double Distance { get; set; }
        }

        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });
        /// <summary>
        /// The form's control is created before the DataSource is set, so the bound row exists when
        /// the tests read cells.
        /// </summary>
        private readonly Form form = new Form();
        /// <summary>
        /// AutoGenerateColumns is off, so only the two columns added in the constructor exist,
        /// matching the column count the settings are built for.
        /// </summary>
        private readonly DataGridViewSurveyCustom grid = new DataGridViewSurveyCustom { AutoGenerateColumns = false };
        private readonly DataGridCustomSettings settings;

        public SurveyGridTests()
        {
            settings = new DataGridCustomSettings(connection);
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Identifier" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Distance" });
            form.Controls.Add(grid);
            form.CreateControl();
            grid.DataSource = new List<Row> { new Row { Identifier = "101", Distance = 100.0 } };
        }

        public void Dispose()
        {
            // Disposing the form also disposes the grid it hosts.
            form.Dispose();
        }

        /// <summary>The setting of grid 7 for this grid: the distance column is a length.</summary>
        private DataGridCustomSetting Setting()
        {
            // Index 1 is the Distance column; column 0 is left without a unit type.
            DataGridCustomSetting setting = settings.GetDataGridCustomSetting(7, grid);
            setting.ColumnUnitType[1] = GridColumnUnitType.Length;
            return setting;
        }

        private double Shown()
        {
            // Parses the formatted cell text with the current culture, the same culture the
            // expected values in these tests use, so a decimal separator other than a dot still
            // parses.
            return double.Parse((string)grid.Rows[0].Cells[1].FormattedValue, CultureInfo.CurrentCulture);
        }

        [Fact]
        public void LengthColumn_ShowsTheStoredMetersInTheChosenUnitAndFormat()
        {
            DataGridCustomSetting setting = Setting();
            setting[1].UnitLength = MeasuringUnit.distanceUnitFeet;
            setting[1].DecimalPlaces = 2;

            grid.DataGridCustomSetting = setting;

            Assert.Equal("F2", grid.Columns[1].DefaultCellStyle.Format);
            // Worked numbers: 100 stored meters divided by 0.3048 meters per foot gives about
            // 328.08 feet, shown with two decimals by the F2 format.
            Assert.Equal(((double)100 / 0.3048).ToString("F2", CultureInfo.CurrentCulture), grid.Rows[0].Cells[1].FormattedValue);
            // The identifier column has no unit and is shown as it is.
            Assert.Equal("101", grid.Rows[0].Cells[0].FormattedValue);
        }

        [Fact]
        public void LengthColumn_InTheDocumentsUnitIsShownUnchanged()
        {
            grid.DataGridCustomSetting = Setting();

            // No unit is chosen on the column, so the stored 100.0 comes back unconverted.
            Assert.Equal(100.0, Shown());
        }

        [Fact]
        public void Setting_MadeForAnotherGridOrColumnCountIsRefused()
        {
            var other = new DataGridViewSurveyCustom();
            other.Columns.Add(new DataGridViewTextBoxColumn());
            other.Columns.Add(new DataGridViewTextBoxColumn());
            // A setting fetched for a different grid object is refused with ArgumentException,
            // even though both grids have two columns at this point.
            Assert.Throws<ArgumentException>(() => grid.DataGridCustomSetting = settings.GetDataGridCustomSetting(7, other));

            other.Columns.Add(new DataGridViewTextBoxColumn());
            DataGridCustomSetting wider = settings.GetDataGridCustomSetting(7, other);
            // With a third column the other grid no longer matches the two-column setting of grid,
            // so the assignment throws ArgumentOutOfRangeException and the previous value, null,
            // stays.
            Assert.Throws<ArgumentOutOfRangeException>(() => other.DataGridCustomSetting = settings.GetDataGridCustomSetting(7, grid));
            Assert.Null(other.DataGridCustomSetting);
            other.DataGridCustomSetting = wider;
            Assert.Same(wider, other.DataGridCustomSetting);
        }

        [Fact]
        public void FormatDialog_WritesWidthDecimalsAndUnitOntoTheColumnsSetting()
        {
            DataGridCustomSetting setting = Setting();
            grid.DataGridCustomSetting = setting;
            // The width is set through the interface and the unit through the dialog's own combo
            // box; reading ColumnSetting back returns the same object with both values written on
            // it.
            using (var dialog = new FormatLengthColumnForm())
            {
                IFormatColumnForm format = dialog;
                dialog.CreateControl();
                format.CurrentWidth = 120;
                format.ColumnSetting = setting[1];
                var unitBox = FindCombo(dialog);
                // FindCombo returns the first combo box it finds depth first, and the test relies
                // on that being the unit box.
                unitBox.SelectedValue = MeasuringUnit.distanceUnitFeet;

                DataGridCustomColumnSetting edited = format.ColumnSetting;

                Assert.Same(setting[1], edited);
                Assert.Equal(120, edited.Width);
                Assert.Equal(MeasuringUnit.distanceUnitFeet, edited.UnitLength);
            }

            // Saved, the column's format is what the next setting of the same grid starts with.
            setting.Save();
            // A fresh GetDataGridCustomSetting for grid 7 reads the saved values back from the
            // database.
            DataGridCustomSetting next = settings.GetDataGridCustomSetting(7, grid);
            Assert.Equal(MeasuringUnit.distanceUnitFeet, next[1].UnitLength);
            Assert.Equal(120, next[1].Width);
        }

        [Fact]
        public void HeaderRightClick_AddsTheFormatEntriesToAnExternalMenuWithASeparator()
        {
            grid.DataGridCustomSetting = Setting();
            grid.ContextMenuStrip = new ContextMenuStrip();
            grid.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Copy"));
            grid.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            // Row index -1 gives the display rectangle of column 1's header cell.
            System.Drawing.Rectangle header = grid.GetCellDisplayRectangle(1, -1, false);

            // OnMouseDown is protected, so it is called by reflection to simulate a right-click at
            // the header's center without a real mouse.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0) });

            // Only four items result: the menu already ends in a separator, and the two format
            // entries follow it with no second separator added.
            Assert.Equal(new[] { "Copy", "", "Format column", "Auto width" }, grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(item => item.Text));
        }

        /// <summary>
        /// Searches child controls recursively, depth first, and returns null when no combo box
        /// exists.
        /// </summary>
        private static ComboBox FindCombo(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                var combo = child as ComboBox ?? FindCombo(child);
                if (combo != null)
                    return combo;
            }
            return null;
        }
    }
}
