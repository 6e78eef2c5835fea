using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Column Header class
    /// </summary>
    public class ColumnHeaderEx : ColumnHeader
    {
        /// <summary>
        /// measure that whether has the hide column.
        /// </summary>
        public bool HasAutoHideColumn;

        /// <summary>
        /// measure the column whether the color column.
        /// </summary>
        public bool IsColorColumn;

        /// <summary>
        /// Stored as an int rather than ColumnStatus, so the -1 set in the constructor can mean a
        /// status that is not yet set.
        /// </summary>
        private int _status;

        /// <summary>
        /// the column status
        /// </summary>
        public enum ColumnStatus
        {
            /// <summary>
            /// hide the column
            /// </summary>
            Hide,
            /// <summary>
            /// show the column
            /// </summary>
            UnHide,
            /// <summary>
            /// pined the column.
            /// </summary>
            Pinned
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value></value>
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnHeaderEx"/> class.
        /// </summary>
        public ColumnHeaderEx()
        {
            HasAutoHideColumn = false;
            IsColorColumn = false;
            // -1 matches no ColumnStatus member, since those run from 0 to 2.
            Status = -1;
        }
    }
}
