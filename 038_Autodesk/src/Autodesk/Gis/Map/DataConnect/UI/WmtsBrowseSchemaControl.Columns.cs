using System.Collections;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class WmtsBrowseSchemaControl
    {
        /// <summary>The styles of the layer: those its style cell offers (kept in the cell's Tag), else its current one.</summary>
        protected ArrayList GetSupportedStyle(ListViewItem classItem)
        {
            var cell = classItem.SubItems[(int)CustomColumnIndices.eIdxStyle];
            return cell.Tag is ICollection styles ? new ArrayList(styles) : new ArrayList { cell.Text };
        }

        /// <summary>The values that the column already holds in any row.</summary>
        protected void LoadDynamicColumnComboBox(ComboBox comboBox, int iCol, int iRow)
        {
            foreach (ListViewItem item in _listViewSchema.Items)
            {
                if (iCol < item.SubItems.Count && item.SubItems[iCol].Text.Length > 0 && !comboBox.Items.Contains(item.SubItems[iCol].Text))
                {
                    comboBox.Items.Add(item.SubItems[iCol].Text);
                }
            }
        }
    }
}
