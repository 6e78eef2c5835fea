namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class WMSListView
    {
        /// <summary>The states of an auto-hide column, as ColumnHeaderEx.ColumnStatus numbers them.</summary>
        protected static class ColumnHeaderExStatus
        {
            public const int None = (int)ColumnHeaderEx.ColumnStatus.Hide;
            public const int Unpin = (int)ColumnHeaderEx.ColumnStatus.UnHide;
            public const int Pin = (int)ColumnHeaderEx.ColumnStatus.Pinned;
        }

        /// <summary>Shows the image (0 pin, 1 unpin) in the column's header.</summary>
        private void _setColumnImage(int columnIndex, int imageIndex)
        {
            if (columnIndex >= 0 && columnIndex < Columns.Count)
            {
                Columns[columnIndex].ImageIndex = imageIndex;
            }
        }
    }
}
