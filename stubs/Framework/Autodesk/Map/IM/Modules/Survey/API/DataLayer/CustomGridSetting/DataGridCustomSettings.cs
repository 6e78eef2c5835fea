// Stand-in for the survey module's stored grid settings of a document: one setting per grid, kept for the connection.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomSettings
    {
        /// <summary>The grid id of the critical identical points grid.</summary>
        public const int CriticalIdenticalPoints = 35;

        private readonly TBConnection connection;

        /// <summary>The saved column formats by grid id.</summary>
        private readonly Dictionary<int, IList<DataGridCustomColumnSetting>> saved = new Dictionary<int, IList<DataGridCustomColumnSetting>>();

        public DataGridCustomSettings(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The setting of the grid with this id for the grid: its saved column formats, in the document's units.</summary>
        public DataGridCustomSetting GetDataGridCustomSetting(int gridId, IDataGridCustomSetting dataGrid)
        {
            var setting = new DataGridCustomSetting(this, gridId, dataGrid.ColumnCount, dataGrid.GetHashCode(),
                connection.GetUnit(MeasuringUnitType.Length), connection.GetUnit(MeasuringUnitType.Angle));
            IList<DataGridCustomColumnSetting> columns;
            if (saved.TryGetValue(gridId, out columns) && columns.Count == setting.ColumnCount)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    setting[i] = columns[i];
                }
            }

            return setting;
        }

        /// <summary>The setting of the grid named by a grid enumeration value (its number is the grid id).</summary>
        public DataGridCustomSetting GetDataGridCustomSetting(Enum grid, IDataGridCustomSetting dataGrid)
        {
            return GetDataGridCustomSetting(Convert.ToInt32(grid), dataGrid);
        }

        internal void Store(DataGridCustomSetting setting)
        {
            saved[setting.GridId] = new List<DataGridCustomColumnSetting>(setting.Columns);
        }
    }
}
