// Stand-in for the plot components' helpers: error messages, and the check of a command's permission on the plot tables.
using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    public static class PltTools
    {
        public static void ShowError(string message)
        {
            MessageBox.Show(message, ProductInfo.CurrentProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Whether the user has the permission the command type names (its PltMinPermission, read when none is
        /// named) on the plot table of the connection; the attribute is handed back. No connection: false.
        /// </summary>
        public static bool VerifyPermissions(Type commandType, IPlotConnection connection, bool showMessage, ref PltMinPermissionAttribute permissionInfo)
        {
            permissionInfo = (PltMinPermissionAttribute)System.Attribute.GetCustomAttribute(commandType, typeof(PltMinPermissionAttribute))
                ?? new PltMinPermissionAttribute(PrivilegeType.PRIVILEGES_READ, true);
            if (connection == null || !connection.Valid)
                return false;
            string operation;
            bool allowed = new DBTable(connection.Connection, "PLT_PLOT").IsDatabaseOperationAllowed(new[] { permissionInfo.Privilege }, out operation);
            if (!allowed && showMessage)
                ShowError("You are not allowed to " + operation + " plots.");
            return allowed;
        }
    }
}
