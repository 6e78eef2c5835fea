using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class OracleConnectionControl
    {
        /// <summary>Lists the data stores again when the connection's fields changed.</summary>
        protected void RestoreDataStore()
        {
            if (_bDataStoresNeedUpdating)
            {
                DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem);
                _bDataStoresNeedUpdating = false;
            }
        }

        /// <summary>Enter in the data store box connects, when the page can.</summary>
        protected void OnDataStoreEnterPress()
        {
            if (buttonConnect.Enabled)
            {
                buttonConnect.PerformClick();
            }
        }

        /// <summary>The new data store's name is typed in the box.</summary>
        protected void OnCreateNewDataStoreSelected()
        {
            comboBoxDataStore.Text = string.Empty;
            comboBoxDataStore.Focus();
        }
    }

    public partial class SqlServerConnectionControl
    {
        /// <summary>Lists the data stores again when the connection's fields changed.</summary>
        protected void RestoreDataStore()
        {
            if (_bDataStoresNeedUpdating)
            {
                DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem);
                _bDataStoresNeedUpdating = false;
            }
        }

        /// <summary>Enter in the data store box connects, when the page can.</summary>
        protected void OnDataStoreEnterPress()
        {
            if (buttonConnect.Enabled)
            {
                buttonConnect.PerformClick();
            }
        }

        /// <summary>The new data store's name is typed in the box.</summary>
        protected void OnCreateNewDataStoreSelected()
        {
            comboBoxDataStore.Text = string.Empty;
            comboBoxDataStore.Focus();
        }
    }

    public partial class SqlServerSpatialConnectionControl
    {
        /// <summary>Lists the data stores again when the connection's fields changed.</summary>
        protected void RestoreDataStore()
        {
            if (_bDataStoresNeedUpdating)
            {
                DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem);
                _bDataStoresNeedUpdating = false;
            }
        }

        /// <summary>Enter in the data store box connects, when the page can.</summary>
        protected void OnDataStoreEnterPress()
        {
            if (buttonConnect.Enabled)
            {
                buttonConnect.PerformClick();
            }
        }

        /// <summary>The new data store's name is typed in the box.</summary>
        protected void OnCreateNewDataStoreSelected()
        {
            comboBoxDataStore.Text = string.Empty;
            comboBoxDataStore.Focus();
        }
    }

    public partial class PostGISConnectionControl
    {
        /// <summary>Lists the data stores again when the connection's fields changed.</summary>
        protected void RestoreDataStore()
        {
            if (_bDataStoresNeedUpdating)
            {
                DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, _strCreateNewDataStoreItem);
                _bDataStoresNeedUpdating = false;
            }
        }

        /// <summary>Enter in the data store box connects, when the page can.</summary>
        protected void OnDataStoreEnterPress()
        {
            if (buttonConnect.Enabled)
            {
                buttonConnect.PerformClick();
            }
        }

        /// <summary>The new data store's name is typed in the box.</summary>
        protected void OnCreateNewDataStoreSelected()
        {
            comboBoxDataStore.Text = string.Empty;
            comboBoxDataStore.Focus();
        }
    }

    public partial class ArcSDEConnectionControl
    {
        /// <summary>An instance "sde:..." names a direct connection, made without the ArcSDE service.</summary>
        protected bool IsDirectConnect()
        {
            return InstanceName.StartsWith("sde:", StringComparison.OrdinalIgnoreCase);
        }

        protected void comboBoxDataStore_DropDown(object sender, EventArgs e)
        {
            if (_bDataStoresNeedUpdating)
            {
                DataConnectUtils.ListDataStores(_plugin, comboBoxDataStore, null);
                _bDataStoresNeedUpdating = false;
            }
        }
    }
}
