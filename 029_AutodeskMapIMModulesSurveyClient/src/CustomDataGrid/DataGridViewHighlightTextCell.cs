/*
 * Text cell that lets code decide for each row, at paint time, whether to recolour it. Before the
 * base paint, it builds event args from its owning highlight column's enum and colours, then calls
 * the column's handler. If the handler enabled highlighting, it copies each non-null colour into
 * the style passed to the base paint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    public class DataGridViewHighlightTextCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var col = OwningColumn as DataGridViewHighlightTextColumn;
            if (col != null)
            {
                // Nothing is asked when no handler is registered or when rowIndex is -1, which is
                // not a data row.
                if (col.HighlightEventHandler != null && rowIndex != -1)
                {
                    var e = new DataGridHighlightEventArgs(rowIndex, col.HighlightColumnEnum, col.HighlightBackColor, col.HighlightForeColor);
                    col.HighlightEventHandler(this, e);
                    if (e.EnableHighlight)
                    {
                        // A null colour keeps the style's existing colour, so a handler can null
                        // one out to change only the other.
                        if (e.HighlightBackColor != null)
                            cellStyle.BackColor = e.HighlightBackColor.Value;
                        if (e.HighlightForeColor != null)
                            cellStyle.ForeColor = e.HighlightForeColor.Value;
                    }
                }
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                       advancedBorderStyle, paintParts);
        }
    }
}
