/*
 * Opens a test connection to the ODBC source and lists its feature classes in the schema list. The
 * button handler drops any old connection. RelistClasses then opens a new one with the plugin's
 * connection parameters, adds one row per class of every schema and resets the rows' status from
 * _strConfiguration. The open connection is kept in _testConnection and reused by later relists
 * until ClearTestConnection disposes it. A value picked in a cell's combo box is saved to the cell
 * last hit.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The ODBC page's test connection: it opens the source with the page's parameters and lists its classes,
    /// whose X, Y, Z and identity columns the user then picks.
    /// </summary>
    public partial class ODBCConnectionControl
    {
        protected void ClearTestConnection()
        {
            _testConnection?.Dispose();
            _testConnection = null;
            ClearListView();
            EnableControls();
        }

        protected void buttonTestConnection_Click(object sender, EventArgs e)
        {
            // Clearing first makes RelistClasses open a new connection with the page's current
            // parameters.
            ClearTestConnection();
            RelistClasses();
            // This is still null only when opening failed: RelistClasses has already pushed the
            // exception, so this adds a message and shows the error stack.
            if (_testConnection == null)
            {
                DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
                DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
            }
        }

        /// <summary>Opens the test connection when there is none, then lists the source's classes.</summary>
        protected void RelistClasses()
        {
            if (_testConnection == null)
            {
                IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(_plugin.ProviderName);
                // A plugin that is not a BaseDataConnectPlugin supplies no parameters, so the
                // connection opens with none set.
                foreach (DictionaryEntry parameter in _plugin is BaseDataConnectPlugin basePlugin ? basePlugin.ConnectionParameters : new Hashtable())
                {
                    connection.ConnectionInfo.ConnectionProperties.SetProperty((string)parameter.Key, Convert.ToString(parameter.Value));
                }
                try
                {
                    connection.Open();
                    _testConnection = connection;
                }
                catch (Exception ex)
                {
                    // The connection that failed to open is disposed and not kept, leaving
                    // _testConnection null for the caller to detect.
                    connection.Dispose();
                    DataConnectUtils.PushErrorException(ex);
                    return;
                }
            }
            ClearListView();
            var describe = (IDescribeSchema)_testConnection.CreateCommand(CommandType.CommandType_DescribeSchema);
            foreach (FeatureSchema schema in describe.Execute())
            {
                foreach (ClassDefinition classDefinition in schema.Classes)
                {
                    // The Tag joins the schema and class names, e.g. schema "S" and class "Roads"
                    // give "S:Roads".
                    var item = new GenericTreeListViewItem(classDefinition.Name) { Tag = schema.Name + ":" + classDefinition.Name };
                    listViewSchema.Items.Add(item);
                    AddSubItems(item, ItemHasLayer(item));
                    item.ItemCheckBox.CheckedChanged += new EventHandler(listViewSchema_ItemCheckedChanged);
                    item.CheckBoxCheckStateChanged += new EventHandler(listViewSchema_ItemCheckStateChanged);
                }
            }
            ResetClassStatus(_strConfiguration);
            listViewSchema.Visible = true;
            buttonConnect.Visible = true;
            OnConnectButtonUpdateState();
        }

        /// <summary>Keeps the value picked in the cell's combo box.</summary>
        protected void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (sender is CheckComboBox checkComboBox)
            {
                SaveColumnComboBox(checkComboBox, _iColHit, _iRowHit);
            }
            else if (sender is ComboBox comboBox)
            {
                SaveColumnComboBox(comboBox, _iColHit, _iRowHit);
            }
        }
    }
}
