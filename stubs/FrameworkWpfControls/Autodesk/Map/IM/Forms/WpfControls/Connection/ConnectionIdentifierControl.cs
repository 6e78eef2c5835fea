// Stand-in for the framework's connection identifier control: the fields of the connection identifier it shows (its data context), and keeping them for the next time in the user's disk settings.
using System.Windows.Controls;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Settings;

namespace Autodesk.Map.IM.Forms.WpfControls.Connection
{
    public class ConnectionIdentifierControl : UserControl
    {
        /// <summary>Keeps the shown connection's values (without password) as the last used ones of its kind of database.</summary>
        public void PersistSettings()
        {
            var identifier = DataContext as ConnectionIdentifier;
            if (identifier != null)
                new Disk().Write("Autodesk.Map.IM.Forms.WpfControls.Connection", identifier.DatabaseType, Dependency.Global, identifier.SafeConnectionString);
        }
    }
}
