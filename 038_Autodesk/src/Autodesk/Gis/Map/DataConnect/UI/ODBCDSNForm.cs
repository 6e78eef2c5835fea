/*
 * A small dialog for choosing an ODBC data source name. Its combo box lists the value names under
 * the ODBC data sources key in the current user's registry hive, then in the machine's. A name can
 * also be typed, and DSNName reads or sets the text. The OK button closes the dialog with
 * DialogResult.OK.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Picks an ODBC data source name: the user's and the machine's data sources, or one typed in.
    /// </summary>
    public class ODBCDSNForm : Form
    {
        private const string k_strDataSourcesKey = @"software\odbc\odbc.ini\odbc data sources";
        private readonly ComboBox comboBoxDSN = new ComboBox { Name = "comboBoxDSN", Dock = DockStyle.Top };

        public ODBCDSNForm()
        {
            Text = "ODBC Data Source";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Height = 120;
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.OpenSubKey(k_strDataSourcesKey))
                {
                    // A hive without the key adds nothing, and a name found in both hives is
                    // listed twice.
                    if (key != null)
                    {
                        comboBoxDSN.Items.AddRange(key.GetValueNames());
                    }
                }
            }
            var buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(comboBoxDSN);
            Controls.Add(buttonOK);
            AcceptButton = buttonOK;
        }

        public string DSNName
        {
            get { return comboBoxDSN.Text; }
            set { comboBoxDSN.Text = value; }
        }
    }
}
