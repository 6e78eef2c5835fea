/*
 * Carries one cell's highlight request from a highlight text cell to its column's handler during
 * painting. Row and ColumnEnum are fixed at construction. The handler switches highlighting on
 * with EnableHighlight and may replace either colour; the cell reads them back after the call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    public class DataGridHighlightEventArgs : EventArgs
    {
        private Enum columnEnum;
        private int row;
        private bool enableHighlight;
        private Color? highlightBackColor, highlightForeColor;

        public DataGridHighlightEventArgs(int row, Enum columnEnum, Color? highlightBackColor, Color? highlightForeColor)
        {
            this.row = row;
            this.columnEnum = columnEnum;
            this.highlightBackColor = highlightBackColor;
            this.highlightForeColor = highlightForeColor;
            // Highlighting is off until a handler sets it, so a handler that does nothing leaves
            // the cell style unchanged.
            this.enableHighlight = false;
        }
        public Enum ColumnEnum { get { return columnEnum; } }
        public int Row { get { return row; } }
        public Color? HighlightBackColor { get { return highlightBackColor; } set { highlightBackColor = value; } }
        public Color? HighlightForeColor { get { return highlightForeColor; } set { highlightForeColor = value; } }
        public bool EnableHighlight { get { return enableHighlight; } set { enableHighlight = value; } }
    }

}
