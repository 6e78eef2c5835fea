/*
 * Column whose cells are DataGridViewHighlightTextCell, and which stores the highlight setup those
 * cells read when painting. SetHighlightCheck records one handler, a column enum and default back
 * and fore colours. The cells pass these into DataGridHighlightEventArgs and call the handler
 * through HighlightEventHandler. Until SetHighlightCheck is called, the handler is null and cells
 * paint normally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{

    public class DataGridViewHighlightTextColumn : DataGridViewColumn
    {
        public DataGridViewHighlightTextColumn()
            : base(new DataGridViewHighlightTextCell())
        {
        }

        public void SetHighlightCheck(Enum columnEnum , Color? highlightBackColor, Color? highlightForeColor, EnableCellHighlightEventHandler highlightEventHandler)
        {
            // A null handler is rejected, so after a call HighlightEventHandler is non-null; a
            // later call replaces the earlier handler rather than adding to it.
            if (highlightEventHandler == null)
                throw new ArgumentNullException("highlightEventHandler");

            h = highlightEventHandler;
            this.highlightBackColor = highlightBackColor;
            this.highlightForeColor = highlightForeColor;
            this.columnEnum = columnEnum;
        }

        private EnableCellHighlightEventHandler h;
        private Enum columnEnum;
        private Color? highlightBackColor, highlightForeColor;

        private event EnableCellHighlightEventHandler checkCellHighlight
        {
            add { h += value; }
            remove { h -= value; }
        }

        public EnableCellHighlightEventHandler HighlightEventHandler { get { return h; } }
        public Enum HighlightColumnEnum { get { return columnEnum; } }
        public Color? HighlightBackColor { get { return highlightBackColor; } }
        public Color? HighlightForeColor { get { return highlightForeColor; } }


    }
}
