/*
 * Adds a Windows authentication check box to the base login form's layout; WindowsAuthentication
 * reads whether it is checked, and ArcSDEConnectionLoginForm finds the box by name to show or hide
 * it.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// The login form of a SQL Server connection: user name and password, or the Windows account.
    /// </summary>
    public class SQLServerSpatialConnectionLoginForm : ConnectionLoginForm
    {
        /// <summary>
        /// ArcSDEConnectionLoginForm looks this box up by this Name and takes the first match, so
        /// renaming it breaks that form.
        /// </summary>
        private readonly CheckBox checkBoxWindowsAuthentication = new CheckBox { Name = "checkBoxWindowsAuthentication", Text = "Windows authentication", AutoSize = true };

        public SQLServerSpatialConnectionLoginForm(string connectionName, string userName, string password, bool rememberPassword, bool windowsAuthentication)
            : base(connectionName, userName, password, rememberPassword)
        {
            checkBoxWindowsAuthentication.Checked = windowsAuthentication;
            layout.Controls.Add(checkBoxWindowsAuthentication);
            layout.SetColumnSpan(checkBoxWindowsAuthentication, 2);
        }

        public bool WindowsAuthentication => checkBoxWindowsAuthentication.Checked;
    }
}
