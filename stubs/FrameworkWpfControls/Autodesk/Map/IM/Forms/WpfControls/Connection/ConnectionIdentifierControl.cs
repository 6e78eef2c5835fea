// Stand-in for the framework's connection identifier control: the fields of the connection identifier it shows (its data context), and keeping them for the next time.
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.Connection
{
    public class ConnectionIdentifierControl : UserControl
    {
        /// <summary>Keeps the shown connection's values as the last used ones.</summary>
        public void PersistSettings()
        {
        }
    }
}
