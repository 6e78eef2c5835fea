// Stand-in for the survey module's stored settings of one grid: per column its format, unit kind, tooltip and unit question, with the document's default units and the instrument's units.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomSetting
    {
        private readonly DataGridCustomColumnSetting[] columns;

        private readonly DataGridCustomSettings owner;

        internal DataGridCustomSetting(DataGridCustomSettings owner, int gridId, int columnCount, int dataGridHashCode, MeasuringUnit defaultLength, MeasuringUnit defaultAngle)
        {
            this.owner = owner;
            GridId = gridId;
            DataGridHashCode = dataGridHashCode;
            DefaultLength = defaultLength;
            DefaultAngle = defaultAngle;
            columns = new DataGridCustomColumnSetting[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                columns[i] = new DataGridCustomColumnSetting(defaultLength, defaultAngle);
            }

            ColumnUnitType = new GridColumnUnitType[columnCount];
            ToolTipText = new string[columnCount];
            UnitTypeEventHandler = new DataGridCustomUnitTypeEventHandler[columnCount];
        }

        public int GridId { get; }

        public int ColumnCount
        {
            get { return columns.Length; }
        }

        /// <summary>The hash code of the grid the setting was made for.</summary>
        public int? DataGridHashCode { get; internal set; }

        /// <summary>The unit of the stored length values (the document's length unit).</summary>
        public MeasuringUnit DefaultLength { get; }

        /// <summary>The unit of the stored angle values (the document's angle unit).</summary>
        public MeasuringUnit DefaultAngle { get; }

        public GridColumnUnitType[] ColumnUnitType { get; }

        public string[] ToolTipText { get; }

        public DataGridCustomUnitTypeEventHandler[] UnitTypeEventHandler { get; }

        public DataGridCustomColumnSetting this[int columnIndex]
        {
            get { return columns[columnIndex]; }
            set { columns[columnIndex] = value; }
        }

        /// <summary>The setting of a grid column (by its index).</summary>
        public DataGridCustomColumnSetting this[System.Windows.Forms.DataGridViewColumn column]
        {
            get { return columns[column.Index]; }
            set { columns[column.Index] = value; }
        }

        public bool Contains(int columnIndex)
        {
            return columnIndex >= 0 && columnIndex < columns.Length;
        }

        /// <summary>True when a column shows values in the instrument's units.</summary>
        public bool IsInstrumentColumns
        {
            get { return Array.Exists(ColumnUnitType, t => t == GridColumnUnitType.InstrumentLength || t == GridColumnUnitType.InstrumentAngle); }
        }

        public MeasuringUnit? InstrumentLengthUnit { get; private set; }

        public MeasuringUnit? InstrumentAngleUnit { get; private set; }

        /// <summary>The instrument's units: the values of the instrument columns are in them.</summary>
        public void SetInstrumentUnit(MeasuringUnit? lengthUnit, MeasuringUnit? angleUnit)
        {
            InstrumentLengthUnit = lengthUnit;
            InstrumentAngleUnit = angleUnit;
            for (int i = 0; i < columns.Length; i++)
            {
                if (ColumnUnitType[i] == GridColumnUnitType.InstrumentLength)
                {
                    columns[i].UnitData = lengthUnit;
                }
                else if (ColumnUnitType[i] == GridColumnUnitType.InstrumentAngle)
                {
                    columns[i].UnitData = angleUnit;
                }
            }
        }

        public void ResetInstrumentUnit()
        {
            SetInstrumentUnit(null, null);
        }

        /// <summary>Keeps the column formats for the next time the grid is set up.</summary>
        public void Save()
        {
            owner.Store(this);
        }

        internal IList<DataGridCustomColumnSetting> Columns
        {
            get { return columns; }
        }
    }
}
