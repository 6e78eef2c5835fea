// Stand-in for the survey module's question which unit kind a cell of a mixed length/angle column holds.
using System;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomUnitTypeEventArgs : EventArgs
    {
        public DataGridCustomUnitTypeEventArgs(int columnIndex, int rowIndex, object value)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
            Value = value;
        }

        public int ColumnIndex { get; }

        public int RowIndex { get; }

        public object Value { get; }
    }
}
