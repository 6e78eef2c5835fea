namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// The login form of an ArcSDE connection; the server fields belong to the page that opens it.
    /// </summary>
    public class ArcSDEConnectionLoginForm : SQLServerSpatialConnectionLoginForm
    {
        public ArcSDEConnectionLoginForm(string connectionName, string userName, string password, bool rememberPassword, bool windowsAuthentication, bool showWindowsAuthentication)
            : this(connectionName, userName, password, rememberPassword, windowsAuthentication, showWindowsAuthentication, false)
        {
        }

        public ArcSDEConnectionLoginForm(string connectionName, string userName, string password, bool rememberPassword, bool windowsAuthentication, bool showWindowsAuthentication, bool showAllServerNames)
            : base(connectionName, userName, password, rememberPassword, windowsAuthentication)
        {
            Controls.Find("checkBoxWindowsAuthentication", true)[0].Visible = showWindowsAuthentication;
        }
    }
}
