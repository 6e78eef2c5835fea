/*
 * Each check creates a new provider connection, copies every stored parameter into its connection
 * properties as text, then sets the user name and password. A failed or throwing open disposes the
 * new connection and returns false; a throw also pushes the exception onto the map error stack and
 * shows the error dialog. Its signature matches
 * ConnectionLoginForm.ValidateCredentialsEventHandler, so it can be subscribed to
 * ValidateCredentials directly.
 */
using System;
using System.Collections;
using Autodesk.Gis.Map.DataConnect.UI;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Checks a user name and password by opening a connection of the provider with them and the other given
    /// parameters; the open connection stays available.
    /// </summary>
    public class FdoValidateCredentials
    {
        private readonly string _providerName;
        private readonly string _userNameParameter;
        private readonly string _passwordParameter;
        private readonly Hashtable _parameters;

        public FdoValidateCredentials(string providerName, string userNameParameter, string passwordParameter, Hashtable parameters)
        {
            _providerName = providerName;
            _userNameParameter = userNameParameter;
            _passwordParameter = passwordParameter;
            // A null table behaves like an empty one: the parameter loop runs zero times.
            _parameters = parameters ?? new Hashtable();
        }

        /// <summary>The connection opened by the last accepted check; null before.</summary>
        public IConnection Connection { get; private set; }

        public bool FdoValidateCredentialsEventHandler(object sender, string userName, string password)
        {
            IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(_providerName);
            IConnectionPropertyDictionary properties = connection.ConnectionInfo.ConnectionProperties;
            foreach (DictionaryEntry parameter in _parameters)
            {
                // Keys must be strings or the cast throws; Convert.ToString turns a null value
                // into an empty string.
                properties.SetProperty((string)parameter.Key, Convert.ToString(parameter.Value));
            }
            // Set after the loop, so these win over same-named entries in the parameter table.
            properties.SetProperty(_userNameParameter, userName);
            properties.SetProperty(_passwordParameter, password);
            try
            {
                if (connection.Open() != ConnectionState.ConnectionState_Open)
                {
                    connection.Dispose();
                    return false;
                }
            }
            catch (Exception ex)
            {
                connection.Dispose();
                DataConnectUtils.PushErrorException(ex);
                DataConnectUtils.ShowMapErrorStackDialog(DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                return false;
            }
            // The old connection is disposed only after a new one opened, so a failed check leaves
            // the earlier connection in place.
            Connection?.Dispose();
            Connection = connection;
            return true;
        }
    }
}
