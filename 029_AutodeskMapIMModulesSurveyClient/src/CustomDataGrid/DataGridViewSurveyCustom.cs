/*
 * Extends the survey data grid so that numeric columns show values in a unit picked per column
 * while storing them in a base unit, plus per-column formatting and a right-click header menu.
 * Assigning DataGridCustomSetting is the entry point: it checks the setting against this grid,
 * hooks or unhooks the CellFormatting, CellParsing and MouseDown handlers, and applies widths,
 * formats and tooltips. Formatting converts stored values into the column's display unit, and
 * parsing converts typed text back into the stored unit. Instrument columns take their stored unit
 * from the instrument of a tachymeter or GPS data source, picked up on DataSourceChanged. The
 * header menu opens a format dialog whose result is reapplied to the column and saved through the
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.FormatForm;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    /// <summary>
    /// DataGridView definition with custom measuring unit selection and type formatting.
    /// </summary>
    public class DataGridViewSurveyCustom : DataGridViewSurvey, IDataGridCustomSetting
    {
        /// <summary>
        /// Scale between stored fractions and shown percentages: a stored 0.25 is displayed as 25,
        /// and a typed 25 is stored as 0.25.
        /// </summary>
        private const double PERCENTAGEFACTOR = 100.0;
        /// <summary>
        /// Current settings; when null, none of the custom handlers are attached and the grid
        /// behaves like its base class.
        /// </summary>
        private DataGridCustomSetting dataGridCustomSetting;
        private ContextMenuStrip contextMenuStripCustom;
        private IContainer components;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFormatColumn;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAutoWidth;
        /// <summary>
        /// Index of the header clicked last with the right button, or -1 after a click on the
        /// top-left corner cell, meaning all columns; the two menu handlers read it.
        /// </summary>
        private int lastColumnHit;
        /// <summary>
        /// Tracks whether CustomInstrument_DataSourceChanged is subscribed, so
        /// SetUpInstrumentColumns never adds or removes it twice.
        /// </summary>
        private bool dataSourceChangedInstrEvent = false;

        /// <summary>
        /// DataGridViewCustom constructor
        /// </summary>
        public DataGridViewSurveyCustom()
        {
            // Builds the custom context menu and its two items; the menu is not attached to the
            // grid until a header is right-clicked.
            InitializeComponent();

            //To have always the option "ShowCellToolTips" enabled
            if (!this.ShowCellToolTips)
            {
                // Forced on so that the per-column tooltips built by SetUpToolTipText are visible.
                this.ShowCellToolTips = true;
            }
            //To have always the option "SelectionMode" to FullRowSelect
            if (this.SelectionMode != DataGridViewSelectionMode.FullRowSelect)
            {
                // Forced because the base class or the designer may have set another mode; the
                // grid always selects whole rows.
                this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
        }


        #region Methods

        /// <summary>
        /// Gets/Sets the settings to be applied to the datasource columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public DataGridCustomSetting DataGridCustomSetting
        {
            set
            {
                // The setting must describe exactly as many columns as the grid has, so that index
                // i in the setting is column i here.
                if (value != null && value.ColumnCount != this.Columns.Count)
                {
                    throw new ArgumentOutOfRangeException("ColumnCount", Resources.SettingsDonTMatchToDatagrid);
                }

                // The setting also carries the hash code of the grid it was made for, so a setting
                // built for another grid instance is rejected even when the column counts match.
                if (value != null && (value.DataGridHashCode == null || value.DataGridHashCode != GetHashCode()))
                {
                    throw new ArgumentException(Resources.SettingsDonTMatchToDatagrid);
                }

                // Handlers are subscribed only when going from no setting to one, and removed only
                // when going back to null; replacing one setting with another keeps exactly one
                // subscription of each.
                if (dataGridCustomSetting != null && value == null)
                {
                    CellFormatting -=new DataGridViewCellFormattingEventHandler(Custom_CellFormatting);
                    CellParsing -= new DataGridViewCellParsingEventHandler(Custom_CellParsing);
                    MouseDown -= new MouseEventHandler(Custom_MouseDown);
                }
                else if (dataGridCustomSetting == null && value != null)
                {
                    CellFormatting += new DataGridViewCellFormattingEventHandler(Custom_CellFormatting);
                    CellParsing += new DataGridViewCellParsingEventHandler(Custom_CellParsing);
                    MouseDown += new MouseEventHandler(Custom_MouseDown);
                }

                // Stored before SetUpInstrumentColumns, which reads the field to decide whether to
                // listen to DataSourceChanged; a null value unsubscribes it.
                dataGridCustomSetting = value;
                SetUpInstrumentColumns();

                if (dataGridCustomSetting != null)
                {
                    // Styles and tooltips are applied only for a non-null setting; clearing the
                    // setting leaves the last applied widths, formats and tooltips on the columns.
                    SetUpColumnCellStyle();
                    SetUpToolTipText();
                }
            }
            get
            {
                return dataGridCustomSetting;
            }
        }

        /// <summary>
        /// Sets up the column cell style and some column properties for the columns in "dataGridCustomSetting", if any.
        /// </summary>
        private void SetUpColumnCellStyle()
        {
            if (dataGridCustomSetting != null)
            {
                // Loops over the setting's column count, which the setter has already matched to
                // Columns.Count.
                for (int i = 0; i < dataGridCustomSetting.ColumnCount; i++)
                {
                    SetCellStyleColumn(i);
                }
            }
        }

        /// <summary>
        /// Sets a column cell style and/or some column properties.
        /// </summary>
        private void SetCellStyleColumn(int columnIndex)
        {
            DataGridCustomColumnSetting columnSetting = dataGridCustomSetting[columnIndex];
            // Columns with no setting or a default setting keep the grid's own width and format.
            if (columnSetting == null || columnSetting.IsDefault)
            {
                return;
            }
            DataGridViewColumn column = Columns[columnIndex];

            //set the Width
            if (columnSetting.Width != Int32.MinValue)
            {
                column.Width = columnSetting.Width;
            }

            //Set the cell format using the decimal places settings
            GridColumnUnitType columnUnitType = dataGridCustomSetting.ColumnUnitType[columnIndex];
            // A format is applied only to columns that have a unit type and a set number of
            // decimal places; the format string comes from the column setting.
            if (columnUnitType != GridColumnUnitType.None && columnSetting.DecimalPlaces != Int32.MinValue)
            {
                column.DefaultCellStyle.Format = columnSetting.Format;
            }
        }

        /// <summary>
        /// Sets up the tooltip text.
        /// </summary>
        private void SetUpToolTipText()
        {
            if (dataGridCustomSetting != null)
            {
                // Bounded by the tooltip array, not by the column count.
                for (int index = 0; index < dataGridCustomSetting.ToolTipText.Length; index++)
                {
                    SetToolTipTextColumn(index);
                }
            }
        }

        /// <summary>
        /// Sets up the tooltip text for a concrete column.
        /// </summary>
        private void SetToolTipTextColumn(int columnIndex)
        {
            // Each tooltip text is a composite format string; a null entry leaves that column's
            // tooltip unchanged.
            if (dataGridCustomSetting.ToolTipText[columnIndex] != null)
            {
                switch (dataGridCustomSetting.ColumnUnitType[columnIndex])
                {
                    // Length columns put the symbol of the chosen length unit into {0}.
                    case GridColumnUnitType.Length: //fall down
                    case GridColumnUnitType.InstrumentLength:
                        Columns[columnIndex].ToolTipText = string.Format(
                            dataGridCustomSetting.ToolTipText[columnIndex],
                            UnitDefinitions.UnitDef(dataGridCustomSetting[columnIndex].UnitLength).DefaultSymbol);
                        break;
                    // Angle columns put the symbol of the chosen angle unit into {0}.
                    case GridColumnUnitType.Angle: //fall down
                    case GridColumnUnitType.InstrumentAngle:
                        Columns[columnIndex].ToolTipText = string.Format(
                            dataGridCustomSetting.ToolTipText[columnIndex],
                            UnitDefinitions.UnitDef(dataGridCustomSetting[columnIndex].UnitAngle).DefaultSymbol);
                        break;
                    // Columns holding length or angle values get both symbols: length in {0} and
                    // angle in {1}.
                    case GridColumnUnitType.LengthAngle:
                        Columns[columnIndex].ToolTipText = string.Format(
                            dataGridCustomSetting.ToolTipText[columnIndex],
                            UnitDefinitions.UnitDef(dataGridCustomSetting[columnIndex].UnitLength).DefaultSymbol,
                            UnitDefinitions.UnitDef(dataGridCustomSetting[columnIndex].UnitAngle).DefaultSymbol);
                        break;
                    default:
                        // Columns without units use the text as it is, so any braces are not
                        // treated as placeholders.
                        Columns[columnIndex].ToolTipText = dataGridCustomSetting.ToolTipText[columnIndex];
                        break;
                }
            }
        }

        /// <summary>
        /// Refresh the setting of the column cell style and tooltip text.
        /// </summary>
        private void RefreshSetUpColumn(int columnIndex)
        {
            // Reapplies width, format and tooltip for one column after its setting changes, for
            // example after the format dialog or a change of instrument units.
            SetCellStyleColumn(columnIndex);
            SetToolTipTextColumn(columnIndex);
        }

        /// <summary>
        /// Refreshes the set up column instrument columns
        /// </summary>
        private void RefreshSetUpColumnInstrumentColumns()
        {
            // Only instrument columns depend on the instrument unit, so only their style and
            // tooltip are rebuilt.
            for (int i = 0; i < this.dataGridCustomSetting.ColumnUnitType.Length; i++)
            {
                GridColumnUnitType gridColumnUnitType = this.dataGridCustomSetting.ColumnUnitType[i];
                if (gridColumnUnitType == GridColumnUnitType.InstrumentLength ||
                    gridColumnUnitType == GridColumnUnitType.InstrumentAngle)
                {
                    this.RefreshSetUpColumn(i);
                }
            }
        }

        /// <summary>
        /// Manages the cell formatting converting the measuring unit.
        /// </summary>
        private void Custom_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Any failure, including a missing instrument unit, is shown in an exception dialog
            // instead of escaping from the painting code.
            try
            {
                // Skipped when another handler has already formatted the cell, when no setting is
                // active, or for null values.
                if (e.FormattingApplied || dataGridCustomSetting == null || e.Value == null)
                {
                    return;
                }
                switch (dataGridCustomSetting.ColumnUnitType[e.ColumnIndex])
                {
                    // Length values are stored in the setting's DefaultLength unit and converted
                    // to the column's chosen unit for display; nothing is converted when the two
                    // units match.
                    case GridColumnUnitType.Length:
                        DataGridCustomColumnSetting columnStage = dataGridCustomSetting[e.ColumnIndex];
                        // Only values whose runtime type matches doubleType are converted; other
                        // values, DBNull included, pass through to the normal formatting.
                        if (dataGridCustomSetting.DefaultLength != columnStage.UnitLength &&
                            e.Value != null && doubleType == e.Value.GetType())
                        //It's not DBNull.Value because measuring units can never be null
                        {
                            e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                dataGridCustomSetting.DefaultLength, columnStage.UnitLength);
                        }
                        break;
                    // Same as the length case, using DefaultAngle and the column's angle unit.
                    case GridColumnUnitType.Angle:
                        DataGridCustomColumnSetting columnAngle = dataGridCustomSetting[e.ColumnIndex];
                        if (dataGridCustomSetting.DefaultAngle != columnAngle.UnitAngle &&
                            e.Value != null && doubleType == e.Value.GetType())
                        //It's not DBNull.Value because measuring units can never be null
                        {
                            e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                dataGridCustomSetting.DefaultAngle, columnAngle.UnitAngle);
                       }
                        break;
                    // Each cell of a mixed column asks the column's callback whether it holds a
                    // length or an angle; with no callback, or an answer other than Length or
                    // Angle, the value is shown as stored.
                    case GridColumnUnitType.LengthAngle:
                        DataGridCustomColumnSetting columnStageAngle = dataGridCustomSetting[e.ColumnIndex];
                        DataGridCustomUnitTypeEventHandler unitTypeEvent =
                            dataGridCustomSetting.UnitTypeEventHandler[e.ColumnIndex];
                        if (unitTypeEvent != null)
                        {
                            MeasuringUnitType unitType = unitTypeEvent(this, new DataGridCustomUnitTypeEventArgs(
                                e.ColumnIndex, e.RowIndex, e.Value));

                            if (unitType == MeasuringUnitType.Length)
                            {
                                if (dataGridCustomSetting.DefaultLength != columnStageAngle.UnitLength &&
                                    e.Value != null && doubleType == e.Value.GetType())
                                //It's not DBNull.Value because measuring units can never be null
                                {
                                    e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                        dataGridCustomSetting.DefaultLength, columnStageAngle.UnitLength);
                                }
                            }
                            else if (unitType == MeasuringUnitType.Angle)
                            {
                                if (dataGridCustomSetting.DefaultAngle != columnStageAngle.UnitAngle &&
                                    e.Value != null && doubleType == e.Value.GetType())
                                //It's not DBNull.Value because measuring units can never be null
                                {
                                    e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                        dataGridCustomSetting.DefaultAngle, columnStageAngle.UnitAngle);
                                }
                            }
                        }
                        break;
                    // Instrument length values are stored in the unit held in UnitData and shown
                    // in the column's length unit.
                    case GridColumnUnitType.InstrumentLength:
                        DataGridCustomColumnSetting columnInstrumentLength = dataGridCustomSetting[e.ColumnIndex];
                        // A null UnitData raises an exception whose message points to
                        // SetInstrumentUnits; the outer catch shows it in a dialog.
                        if (columnInstrumentLength.UnitData == null)
                        {
                            throw new UnexpectedException(string.Format(Resources.ExceptionMsgTheDataGridInstrumentUnitsAreNotSet,
                                "SetInstrumentUnits(MeasuringUnit?, MeasuringUnit?)"));
                        }
                        
                        if (columnInstrumentLength.UnitData != null)
                        {
                            if (columnInstrumentLength.UnitData.Value != columnInstrumentLength.UnitLength &&
                              e.Value != null && doubleType == e.Value.GetType())
                            //It's not DBNull.Value because measuring units can never be null
                            {
                                e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                    columnInstrumentLength.UnitData.Value, columnInstrumentLength.UnitLength);
                            }
                        } 
                        break;
                    // Same as the instrument length case, using the column's angle unit.
                    case GridColumnUnitType.InstrumentAngle:
                        DataGridCustomColumnSetting columnInstrumentAngle = dataGridCustomSetting[e.ColumnIndex];
                        if (columnInstrumentAngle.UnitData == null)
                        {
                            throw new UnexpectedException(string.Format(Resources.ExceptionMsgTheDataGridInstrumentUnitsAreNotSet,
                                "SetInstrumentUnits(MeasuringUnit?, MeasuringUnit?)"));
                        }
                        
                        if (columnInstrumentAngle.UnitData.Value != columnInstrumentAngle.UnitAngle &&
                          e.Value != null && doubleType == e.Value.GetType())
                        //It's not DBNull.Value because measuring units can never be null
                        {
                            e.Value = Conversion.FromUnitToUnit((double)e.Value,
                                columnInstrumentAngle.UnitData.Value, columnInstrumentAngle.UnitAngle);
                        }
                        break;
                    // Only double values are scaled; 0.125 is displayed as 12.5.
                    case GridColumnUnitType.AsPercent:
                        if (e.Value != null && doubleType == e.Value.GetType())
                        {
                            e.Value = (double)e.Value * PERCENTAGEFACTOR;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Manages the cell parsing to define behaviors related to dataGridViewStage settings.
        /// </summary>
        private void Custom_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            // Errors other than a bad number format are shown in an exception dialog.
            try
            {
                //If it is in edition mode recalculate to update row status.
                if (e.RowIndex >= 0)
                {
                    InvalidateRow(e.RowIndex);
                }

                // A value parsed by another handler is left alone.
                if (e.ParsingApplied)
                {
                    return;
                }
                // Has no null check: this handler is attached only while a setting is active.
                switch (dataGridCustomSetting.ColumnUnitType[e.ColumnIndex])
                {
                    // Reverses the formatting conversion: the typed number is read in the column's
                    // unit and stored in DefaultLength.
                    case GridColumnUnitType.Length:
                        DataGridCustomColumnSetting columnStage;
                        try
                        {
                            columnStage = dataGridCustomSetting[e.ColumnIndex];
                            if (dataGridCustomSetting.DefaultLength != columnStage.UnitLength)
                            {
                                e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                    columnStage.UnitLength, dataGridCustomSetting.DefaultLength);
                            }
                            else
                            {
                                e.Value = Convert.ToDouble(e.Value);
                            }
                            e.ParsingApplied = true;
                        }
                        catch (FormatException)
                        {
                            e.ParsingApplied = false;
                        }
                        break;
                    // Same as the length case, from the column's angle unit back to DefaultAngle.
                    case GridColumnUnitType.Angle:
                        DataGridCustomColumnSetting columnAngle;
                        try
                        {
                            columnAngle = dataGridCustomSetting[e.ColumnIndex];
                            if (dataGridCustomSetting.DefaultAngle != columnAngle.UnitAngle)
                            {
                                e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                    columnAngle.UnitAngle, dataGridCustomSetting.DefaultAngle);
                            }
                            else
                            {
                                e.Value = Convert.ToDouble(e.Value);
                            }
                            e.ParsingApplied = true;
                        }
                        catch (FormatException)
                        {
                            e.ParsingApplied = false;
                        }
                        break;
                    // The same per-cell callback as in formatting picks the unit; if it cannot
                    // decide, ParsingApplied stays false and the grid parses the value itself.
                    case GridColumnUnitType.LengthAngle:
                        DataGridCustomColumnSetting columnStageAngle = dataGridCustomSetting[e.ColumnIndex];
                        DataGridCustomUnitTypeEventHandler unitTypeEvent =
                            dataGridCustomSetting.UnitTypeEventHandler[e.ColumnIndex];
                        if (unitTypeEvent != null)
                        {
                            MeasuringUnitType unitType = unitTypeEvent(this, new DataGridCustomUnitTypeEventArgs(
                                e.ColumnIndex, e.RowIndex, e.Value));
                            if (unitType == MeasuringUnitType.Length)
                            {
                                try
                                {
                                    if (dataGridCustomSetting.DefaultLength != columnStageAngle.UnitLength)
                                    {
                                        e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                            columnStageAngle.UnitLength, dataGridCustomSetting.DefaultLength);
                                    }
                                    else
                                    {
                                        e.Value = Convert.ToDouble(e.Value);
                                    }
                                    e.ParsingApplied = true;
                                }
                                catch (FormatException)
                                {
                                    e.ParsingApplied = false;
                                }
                            }
                            else if (unitType == MeasuringUnitType.Angle)
                            {
                                try
                                {
                                    if (dataGridCustomSetting.DefaultAngle != columnStageAngle.UnitAngle)
                                    {
                                        e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                            columnStageAngle.UnitAngle, dataGridCustomSetting.DefaultAngle);
                                    }
                                    else
                                    {
                                        e.Value = Convert.ToDouble(e.Value);
                                    }
                                    e.ParsingApplied = true;
                                }
                                catch (FormatException)
                                {
                                    e.ParsingApplied = false;
                                }
                            }
                        }
                        break;
                    // Typed values are read in the column's length unit and stored in the
                    // instrument unit held in UnitData.
                    case GridColumnUnitType.InstrumentLength:
                        DataGridCustomColumnSetting columnInstrumentLength;
                        try
                        {
                            columnInstrumentLength = dataGridCustomSetting[e.ColumnIndex];
                            // Thrown inside the inner try but not a FormatException, so it reaches
                            // the outer catch and its dialog.
                            if (columnInstrumentLength.UnitData == null)
                            {
                                throw new UnexpectedException(string.Format(Resources.ExceptionMsgTheDataGridInstrumentUnitsAreNotSet,
                                    "SetInstrumentUnits(MeasuringUnit?, MeasuringUnit?)"));
                            }
                            if (columnInstrumentLength.UnitData.Value != columnInstrumentLength.UnitLength)
                            {
                                e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                    columnInstrumentLength.UnitLength, columnInstrumentLength.UnitData.Value);
                            }
                            else
                            {
                                e.Value = Convert.ToDouble(e.Value);
                            }
                            e.ParsingApplied = true;
                        }
                        catch (FormatException)
                        {
                            e.ParsingApplied = false;
                        }
                        break;
                    // Same as the instrument length case, from the column's angle unit back to
                    // UnitData.
                    case GridColumnUnitType.InstrumentAngle:
                        DataGridCustomColumnSetting columnInstrumentAngle;
                        try
                        {
                            columnInstrumentAngle = dataGridCustomSetting[e.ColumnIndex];
                            if (columnInstrumentAngle.UnitData == null)
                            {
                                throw new UnexpectedException(string.Format(Resources.ExceptionMsgTheDataGridInstrumentUnitsAreNotSet,
				                    "SetInstrumentUnits(MeasuringUnit?, MeasuringUnit?)"));
                            }
                            if (columnInstrumentAngle.UnitData.Value != columnInstrumentAngle.UnitAngle)
                            {
                                e.Value = Conversion.FromUnitToUnit(Convert.ToDouble(e.Value),
                                   columnInstrumentAngle.UnitAngle, columnInstrumentAngle.UnitData.Value);
                            }
                            else
                            {
                                e.Value = Convert.ToDouble(e.Value);
                            }
                            e.ParsingApplied = true;
                        }
                        catch (FormatException)
                        {
                            e.ParsingApplied = false;
                        }
                        break;
                    // Typed 12.5 is stored as 0.125, the inverse of the formatting step.
                    case GridColumnUnitType.AsPercent:
                        try
                        {
                            e.Value = Convert.ToDouble(e.Value) / PERCENTAGEFACTOR;
                            e.ParsingApplied = true;
                        }
                        catch (FormatException)
                        {
                            e.ParsingApplied = false;
                        }
                        break;
                    default:
                        // Columns without a custom unit type return before the string step below,
                        // keeping the default parsing.
                        return;
                }
                // When the cell expects a string type, the parsed double is turned back into text
                // so the cell gets the type it asks for.
                if (e.DesiredType != e.Value.GetType() && e.ParsingApplied && e.DesiredType == stringType)
                {
                    e.Value = Convert.ToString(e.Value);
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Manages the context menu for each grid column.
        /// </summary>
        private void Custom_MouseDown(object sender, MouseEventArgs e)
        {
            // Errors from hit testing or menu updates are shown in an exception dialog.
            try
            {
                if (dataGridCustomSetting == null)
                {
                    return;
                }
                // Only a single right-button click changes the menu; double clicks and other
                // buttons are ignored.
                if (e.Button == MouseButtons.Right && e.Clicks == 1)
                {
                    DataGridView.HitTestInfo hitTest = HitTest(e.X, e.Y);
                    // RowIndex -1 with a column index means a column header; only columns listed
                    // in the setting get the menu.
                    if (hitTest.RowIndex == -1 && hitTest.ColumnIndex >= 0)
                    {
                        if (dataGridCustomSetting.Contains(hitTest.ColumnIndex))
                        {
                            // Kept for the menu handlers, which act after the mouse event has
                            // finished.
                            lastColumnHit = hitTest.ColumnIndex;
                            ClearSelection();
                            Columns[hitTest.ColumnIndex].Selected = true;
                            // The format item can be left disabled by an earlier click on the
                            // corner cell, so it is re-enabled here.
                            if (toolStripMenuItemFormatColumn.Enabled == false)
                            {
                                toolStripMenuItemFormatColumn.Enabled = true;
                            }
                            ToolStripMenuItemStatus(true);
                        }
                    }
                    else if (hitTest.RowIndex == -1 && hitTest.ColumnIndex == -1)
                    {
                        // Stores -1, which makes auto width resize every column and makes the
                        // format item do nothing.
                        lastColumnHit = hitTest.ColumnIndex;
                        ClearSelection();
                        SelectAll();
                        if (toolStripMenuItemFormatColumn.Enabled == true)
                        {
                            toolStripMenuItemFormatColumn.Enabled = false;
                        }
                        ToolStripMenuItemStatus(true);
                    }
                    else //Not headers
                    {
                        // Cells and other areas remove the custom items, so a right click there
                        // shows no header options.
                        this.ToolStripMenuItemStatus(false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        //Auto Generated.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(DataGridViewSurveyCustom));
            this.contextMenuStripCustom = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemFormatColumn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAutoWidth = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripCustom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStripCustom
            // 
            this.contextMenuStripCustom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFormatColumn,
            this.toolStripMenuItemAutoWidth});
            this.contextMenuStripCustom.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStripCustom, "contextMenuStripCustom");
            // 
            // toolStripMenuItemFormatColumn
            // 
            this.toolStripMenuItemFormatColumn.Name = "toolStripMenuItemFormatColumn";
            resources.ApplyResources(this.toolStripMenuItemFormatColumn, "toolStripMenuItemFormatColumn");
            this.toolStripMenuItemFormatColumn.Click += new System.EventHandler(this.toolStripMenuItemFormatColumn_Click);
            // 
            // toolStripMenuItemAutoWidth
            // 
            this.toolStripMenuItemAutoWidth.Name = "toolStripMenuItemAutoWidth";
            resources.ApplyResources(this.toolStripMenuItemAutoWidth, "toolStripMenuItemAutoWidth");
            this.toolStripMenuItemAutoWidth.Click += new System.EventHandler(this.toolStripMenuItemAutoWidth_Click);
            this.contextMenuStripCustom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Format column event handler.
        /// </summary>
        private void toolStripMenuItemFormatColumn_Click(object sender, EventArgs e)
        {
            // Failures in the dialog or in saving are shown in an exception dialog.
            try
            {
                // -1 comes from a corner-cell click, where there is no single column to format.
                if (dataGridCustomSetting == null || lastColumnHit == -1)
                {
                    return;
                }

                IFormatColumnForm columnSetting = null;
                // The unit type picks the dialog: length-only, angle-only, both, unitless
                // (percentages included) or a plain one.
                switch (dataGridCustomSetting.ColumnUnitType[lastColumnHit])
                {
                    case GridColumnUnitType.Length: //fall down
                    case GridColumnUnitType.InstrumentLength:
                        columnSetting = new FormatLengthColumnForm();
                        break;
                    case GridColumnUnitType.Angle: //fall down
                    case GridColumnUnitType.InstrumentAngle:
                        columnSetting = new FormatAngleColumnForm();
                        break;
                    case GridColumnUnitType.LengthAngle:
                        columnSetting = new FormatLengthAngleColumnForm();
                        break;
                    case GridColumnUnitType.NoUnit: //fall down
                    case GridColumnUnitType.AsPercent:
                        columnSetting = new FormatNoUnitColumnForm();
                        break;
                    default:
                        columnSetting = new FormatColumnForm();
                        break;
                }

                DataGridViewColumn column = Columns[lastColumnHit];
                // The dialog starts from the current width and the column's setting object, looked
                // up by column.
                columnSetting.CurrentWidth = column.Width;
                columnSetting.ColumnSetting = dataGridCustomSetting[column];

                DialogResult dialogResult = columnSetting.ShowDialog();
                // On OK the dialog has updated the column setting, so the column is restyled,
                // repainted so its cells are formatted again, and the settings are saved.
                if (dialogResult == DialogResult.OK)
                {
                    DataGridCustomColumnSetting columnSettingAux = columnSetting.ColumnSetting;
                    RefreshSetUpColumn(column.Index);
                    InvalidateColumn(column.Index);
                    dataGridCustomSetting.Save();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Auto width event handler.
        /// </summary>
        private void toolStripMenuItemAutoWidth_Click(object sender, EventArgs e)
        {
            try
            {
                // A header click resizes that column; after a corner click, lastColumnHit is -1
                // and every column is resized.
                if (lastColumnHit >= 0)
                {
                    AutoResizeColumn(lastColumnHit);
                }
                else if (lastColumnHit == -1)
                {
                    AutoResizeColumns();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Sets the instrument length and angle unit
        /// </summary>
        /// <param name="instrumentLengthUnit">instrument length unit</param>
        /// <param name="instrumentAngleUnit">instrument angle unit</param>
        public void SetInstrumentUnits(MeasuringUnit? instrumentLengthUnit, MeasuringUnit? instrumentAngleUnit)
        {
            // Grids without instrument columns ignore instrument units.
            if (this.dataGridCustomSetting.IsInstrumentColumns)
            {
                // Only set the unit when the unit is not is not yet set
                if (this.dataGridCustomSetting.InstrumentLengthUnit != instrumentLengthUnit ||
                    this.dataGridCustomSetting.InstrumentAngleUnit != instrumentAngleUnit)
                {
                    // Set the instrument units
                    this.dataGridCustomSetting.SetInstrumentUnit(instrumentLengthUnit, instrumentAngleUnit);

                    // Refresh
                    this.RefreshSetUpColumnInstrumentColumns();
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Manages the state of toolStripMenuItems separators.
        /// </summary>
        private void ToolStripMenuItemStatus(bool active)
        {
            // Shows the two custom items: if another context menu is already attached, the items
            // are merged into it; otherwise the grid's own menu is attached.
            if (active)
            {
                if (this.ContextMenuStrip != null)
                {
                    // Items with the same name but not the same instance are removed first, so the
                    // merged menu never lists an option twice.
                    if (!this.ContextMenuStrip.Items.Contains(this.toolStripMenuItemFormatColumn))
                    {
                        this.RemoveEqualStripMenuItems(this.toolStripMenuItemFormatColumn);
                        this.ContextMenuStrip.Items.Add(this.toolStripMenuItemFormatColumn);
                    }
                    if (!this.ContextMenuStrip.Items.Contains(this.toolStripMenuItemAutoWidth))
                    {
                        this.RemoveEqualStripMenuItems(this.toolStripMenuItemAutoWidth);
                        this.ContextMenuStrip.Items.Add(this.toolStripMenuItemAutoWidth);
                    }
                }
                else
                {
                    this.ContextMenuStrip = this.contextMenuStripCustom;
                }
            }
            else
            {
                // Hides the items: they are taken out of another owner's menu by name, or the
                // grid's own menu is detached.
                if (this.ContextMenuStrip != null)
                {
                    if (this.ContextMenuStrip != this.contextMenuStripCustom)
                    {
                        this.RemoveEqualStripMenuItems(this.toolStripMenuItemFormatColumn);
                        this.RemoveEqualStripMenuItems(this.toolStripMenuItemAutoWidth);
                    }
                    else
                    {
                        this.ContextMenuStrip = null;
                    }
                }
            }
        }

        /// <summary>
        ///  Removes all elements with the same Name.
        /// </summary>
        private void RemoveEqualStripMenuItems(ToolStripMenuItem menuItemToCheck)
        {
            // Items are matched by Name, so an unnamed item cannot be matched and the method
            // returns.
            if (menuItemToCheck == null ||
               string.IsNullOrEmpty(menuItemToCheck.Name))
            {
                return;
            }
            // Matches are collected first and removed in a second pass, because removing items
            // while iterating the collection would throw.
            List<ToolStripItem> itemsList = new List<ToolStripItem>(2);

            foreach (ToolStripItem menuItem in this.ContextMenuStrip.Items)
            {
                if (menuItemToCheck.Name.Equals(menuItem.Name))
                {
                    itemsList.Add(menuItem);
                }
            }
            foreach (ToolStripItem menuItem in itemsList)
            {
                this.ContextMenuStrip.Items.Remove(menuItem);
            }
        }

        /// <summary>
        /// Custom Instrument Data Source Changed
        /// </summary>
        private void CustomInstrument_DataSourceChanged(object sender, EventArgs e)
        {
            // Failures while reading the instrument are shown in an exception dialog.
            try
            {
                if (this.dataGridCustomSetting != null)
                {     
                    // Set the instrument units according to the data source
                    if (this.DataSource != null)
                    {
                        // A tachymeter measure source is checked first, then a GPS one; the first
                        // with an instrument supplies both units.
                        SurveyTachymeterMeasures surveyTachymeterMeasures =
                            this.DataSource as SurveyTachymeterMeasures;

                        if (surveyTachymeterMeasures != null && 
                            surveyTachymeterMeasures.Instrument != null)
                        {
                            SurveyInstrument surveyInstrument = surveyTachymeterMeasures.Instrument;

                            // Through SetInstrumentUnits, which rebuilds the instrument columns
                            // only when the units actually change.
                            this.SetInstrumentUnits(surveyInstrument.DistanceUnit,
                                surveyInstrument.AngleUnit);
                            return;
                        }

                        SurveyGPSMeasures surveyGPSMeasures = this.DataSource as SurveyGPSMeasures;
                        if (surveyGPSMeasures != null && surveyGPSMeasures.Instrument != null)
                        {
                            SurveyInstrument surveyInstrument = surveyGPSMeasures.Instrument;

                            this.SetInstrumentUnits(surveyInstrument.DistanceUnit,
                                surveyInstrument.AngleUnit);
                            return;
                        }
                    }

                    //Do not have instrument, so get back to default behaviours
                    this.dataGridCustomSetting.ResetInstrumentUnit();
                    // Reached when there is no data source, an unknown source type or no
                    // instrument: the instrument units are reset and the instrument columns
                    // rebuilt.
                    this.RefreshSetUpColumnInstrumentColumns();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Check if the dataGridCustomSetting has instrument columns and register/unregister
        /// to the DataSourceChanged event accordingly
        /// </summary>
        private void SetUpInstrumentColumns()
        {
            // Called on every assignment of DataGridCustomSetting; the DataSourceChanged handler
            // stays subscribed only while the current setting has instrument columns.
            if (this.dataGridCustomSetting != null &&
                this.dataGridCustomSetting.IsInstrumentColumns)
            {
                // Add instrument column DataSourceChanged event
                if (!this.dataSourceChangedInstrEvent)
                {
                    this.DataSourceChanged += new EventHandler(
                        this.CustomInstrument_DataSourceChanged);
                    this.dataSourceChangedInstrEvent = true;
                }
            }
            else
            {
                // Remove instrument column DataSourceChanged event
                if (this.dataSourceChangedInstrEvent)
                {
                    this.DataSourceChanged -= new EventHandler(
                        this.CustomInstrument_DataSourceChanged);
                    this.dataSourceChangedInstrEvent = false;
                }
            }
        }

        #endregion // Private methods

        #endregion

        #region Properties

        /// <summary>
        /// Gets the DataPropertyName for each column to be stored.
        /// </summary>
        public string[] ColumnDataPropertyNames
        {
            get
            {
                // Arrays are filled by column index, not display order, so element i always
                // describes Columns[i].
                string[] columnDataPropertyNames = new string[ColumnCount];
                foreach (DataGridViewColumn col in Columns)
                {
                    columnDataPropertyNames[col.Index] = col.DataPropertyName;
                }
                return columnDataPropertyNames;
            }
        }

        /// <summary>
        /// Gets the format for each column to be stored.
        /// </summary>
        public string[] ColumnFormats
        {
            get
            {
                // Each format is the column's default cell format, as set by SetCellStyleColumn or
                // left by the grid.
                string[] columnFormats = new string[ColumnCount];
                foreach (DataGridViewColumn col in Columns)
                {
                    columnFormats[col.Index] = col.DefaultCellStyle.Format;
                }
                return columnFormats;
            }
        }

        /// <summary>
        /// Gets the Width for each column to be stored.
        /// </summary>
        public int[] ColumnWidths
        {
            get
            {
                // Current pixel widths, including changes made by the user or by auto width.
                int[] columnWidths = new int[ColumnCount];
                foreach (DataGridViewColumn col in Columns)
                {
                    columnWidths[col.Index] = col.Width;
                }
                return columnWidths;
            }
        }
        #endregion

        #region IDataGridCustomSetting Members
        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        int IDataGridCustomSetting.ColumnCount
        {
            // Explicit interface member that forwards to the grid's own ColumnCount.
            get { return ColumnCount; }
        }
        #endregion        
    }
}
