/*
 * Grid image cell that shows an icon and a tooltip for a control-distance result status. When the
 * grid formats the cell, it starts from the owning column's DefaultStatus. It uses the bound value
 * instead if that value is a defined SurveyControlDistanceResultType. It then picks the image and
 * tooltip text for the resulting status, centres the image, and writes the tooltip onto the grid's
 * cell for that row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls
{
    public class DataGridViewStatusImageCell : DataGridViewImageCell
    {
        private const bool DisplayToolTip = true;

        public DataGridViewStatusImageCell()
        {
            ImageLayout = DataGridViewImageCellLayout.Normal;
        }

        protected override object GetFormattedValue(Object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // None is the fallback when the cell is not in a DataGridViewStatusImageColumn.
            SurveyControlDistanceResultType status = SurveyControlDistanceResultType.None;
            // retrieve the default status of the column, if it exist
            var column = OwningColumn as DataGridViewStatusImageColumn;
            if (column != null)
            {
                status = column.DefaultStatus;
            }

            // retrieve the status value coming from the bound database
            if (value != null && value != DBNull.Value && Enum.IsDefined(typeof(SurveyControlDistanceResultType), value))
            {
                status = (SurveyControlDistanceResultType)value;
            }

            Image image = null;
            var toolTip = String.Empty;
            // A status without a case here, such as None, gives a null image and an empty tooltip.
            switch (status)
            {
                case SurveyControlDistanceResultType.Successful:
                    image = IconAsImage.Success;
                    toolTip = Resources.ToolTipControlDistanceSuccessful;
                    break;
                case SurveyControlDistanceResultType.Geometry:
                    image = IconAsImage.SurveyError;
                    toolTip = Resources.ToolTipControlDistanceNotSuccessfulGeometry;
                    break;
                case SurveyControlDistanceResultType.Tape:
                    image = IconAsImage.TapeError;
                    toolTip = Resources.ToolTipControlDistanceNotSuccessful;
                    break;
            }
            // align the image in the middle
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The tooltip is set as a side effect of formatting, through the grid's row at
            // rowIndex, so each row keeps its own text.
            DataGridView.Rows[rowIndex].Cells[ColumnIndex].ToolTipText = toolTip;
            return image;
        }
    }
}
