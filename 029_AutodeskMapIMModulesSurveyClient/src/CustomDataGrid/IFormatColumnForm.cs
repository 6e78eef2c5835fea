using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    /// <summary>
    /// A dialog that edits the format (width, unit, decimals) of one survey grid column.
    /// </summary>
    public interface IFormatColumnForm
    {
        /// <summary>The column's setting: set before the dialog shows, read back after OK.</summary>
        DataGridCustomColumnSetting ColumnSetting { get; set; }

        /// <summary>The width the column has in the grid now.</summary>
        int CurrentWidth { set; }

        void Show(IWin32Window owner);

        DialogResult ShowDialog();

        DialogResult ShowDialog(IWin32Window owner);
    }
}
