using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Combining the checked WMS layers into one image: the switch, the combined layer's name and its row.
    /// </summary>
    public partial class WMSBrowseSchemaControl
    {
        protected void checkBoxCombineImages_CheckedChanged(object sender, EventArgs e)
        {
            textBoxCombineImages.Enabled = checkBoxCombineImages.Checked;
            LoadCombinedLayerInfoGroupBox(checkBoxCombineImages.Checked);
            OnAddButtonUpdateState();
        }

        /// <summary>The combined layer's name takes letters, digits, spaces, '_' and '-'.</summary>
        protected void textBoxCombineImages_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            e.Handled = !char.IsControl(c) && !char.IsLetterOrDigit(c) && c != ' ' && c != '_' && c != '-';
        }

        /// <summary>A WMS background colour: "0xRRGGBB".</summary>
        private static string _convertColorFormat(Color color)
        {
            return string.Format("0x{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        /// <summary>Puts the editor of the combined row's cell into it: the systems for the EPSG column, the colours for the background.</summary>
        protected void DisplayCombinedLayerControl(int iCol, int iRow)
        {
            ListViewItem item = _listViewCombinedInfo.Items[iRow];
            if (iCol == _idxCombinedEPSGColumn)
            {
                _comBoxCombined.Items.Clear();
                foreach (TreeGridNode node in ((TreeGrid)_listViewSchema).CheckedNodes)
                {
                    string code = node.SubItems[_idxEPSGColumn].Text;
                    if (!_comBoxCombined.Items.Contains(code))
                    {
                        _comBoxCombined.Items.Add(code);
                    }
                }
                _comBoxCombined.SelectedItem = item.SubItems[iCol].Text;
                _listViewCombinedInfo.AddEmbeddedControl(_comBoxCombined, iCol, iRow);
                _comBoxCombined.Visible = true;
            }
            else if (iCol == _idxCombinedBackgroundColumn)
            {
                _listViewCombinedInfo.AddEmbeddedControl(_colorPickerCombined, iCol, iRow);
                _colorPickerCombined.Visible = true;
            }
        }

        /// <summary>The systems the user added to the combo boxes for the active drawing.</summary>
        private ArrayList _getUserAddedCsList()
        {
            string drawing = CoreApplication.DocumentManager.MdiActiveDocument?.Name ?? string.Empty;
            if (!(_userAddedCsListInMap[drawing] is ArrayList list))
            {
                _userAddedCsListInMap[drawing] = list = new ArrayList();
            }
            return list;
        }
    }
}
