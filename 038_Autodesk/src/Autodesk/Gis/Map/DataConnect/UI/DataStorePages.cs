/*
 * Wires the data store box of the Oracle, SQL Server, SQL Server Spatial and PostGIS pages to the
 * shared listing helper. It also gives the ArcSDE page a direct-connect test and a drop-down
 * listing that has no create-new entry.
 */
using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    // The data store box of the database pages: listed again when the connection fields changed; Enter connects;
    // choosing "create new" clears it for the new name.
    public partial class OracleConnectionControl
    {
        /// <summary>
        /// The ref flag lets the helper skip the listing, which opens a provider connection, until
        /// the fields change again; the helper clears the flag after each listing.
        /// </summary>
        protected void RestoreDataStore() => DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem, ref _bDataStoresNeedUpdating);
        /// <summary>
        /// Enter connects only when the Connect button is enabled, so it cannot get past whatever
        /// disables that button.
        /// </summary>
        protected void OnDataStoreEnterPress() { if (buttonConnect.Enabled) buttonConnect.PerformClick(); }
        /// <summary>
        /// Focus returns to the box so the user can type the new data store's name at once.
        /// </summary>
        protected void OnCreateNewDataStoreSelected() { comboBoxDataStore.Text = string.Empty; comboBoxDataStore.Focus(); }
    }

    public partial class SqlServerConnectionControl
    {
        protected void RestoreDataStore() => DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem, ref _bDataStoresNeedUpdating);
        protected void OnDataStoreEnterPress() { if (buttonConnect.Enabled) buttonConnect.PerformClick(); }
        protected void OnCreateNewDataStoreSelected() { comboBoxDataStore.Text = string.Empty; comboBoxDataStore.Focus(); }
    }

    public partial class SqlServerSpatialConnectionControl
    {
        protected void RestoreDataStore() => DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem, ref _bDataStoresNeedUpdating);
        protected void OnDataStoreEnterPress() { if (buttonConnect.Enabled) buttonConnect.PerformClick(); }
        protected void OnCreateNewDataStoreSelected() { comboBoxDataStore.Text = string.Empty; comboBoxDataStore.Focus(); }
    }

    public partial class PostGISConnectionControl
    {
        protected void RestoreDataStore() => DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem, ref _bDataStoresNeedUpdating);
        protected void OnDataStoreEnterPress() { if (buttonConnect.Enabled) buttonConnect.PerformClick(); }
        protected void OnCreateNewDataStoreSelected() { comboBoxDataStore.Text = string.Empty; comboBoxDataStore.Focus(); }
    }

    public partial class ArcSDEConnectionControl
    {
        /// <summary>An instance "sde:..." names a direct connection, made without the ArcSDE service.</summary>
        protected bool IsDirectConnect() => InstanceName.StartsWith("sde:", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Passing null as the create-new item leaves that entry out of the list.
        /// </summary>
        protected void comboBoxDataStore_DropDown(object sender, EventArgs e) => DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, null, ref _bDataStoresNeedUpdating);
    }
}
