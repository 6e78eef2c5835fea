/*
 * Adapts a connection control to the plugin contract by turning the control's fields into a
 * case-insensitive parameter dictionary and writing such dictionaries back. Connection runs in two
 * stages. The first set carries service, user name and password with an empty data store, and the
 * second set reuses it and fills in the data store name. The control is created only when
 * PluginControl is first read, so until then every other property returns empty values and ignores
 * assignments.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	// connection for MySQL 4.2.0
	public class MySqlConnectionPlugin : BaseDataConnectPlugin
	{
        #region Class Members
        /// <summary>
        /// Prefix returned by DefaultConnectionNamePrefix.
        /// </summary>
        protected static string k_strDefaultConnPreName = "MySql";

        /// <summary>
        /// Keys shared by the getters and setters below; the tables built here compare keys
        /// ignoring case in the current culture, so "service" finds the "Service" entry.
        /// </summary>
        protected static string k_strParamService = "Service";
        protected static string k_strParamDatastore = "DataStore";
        protected static string k_strParamUsername = "Username";
        protected static string k_strParamPassword = "Password";
        #endregion

        public MySqlConnectionPlugin()
            : base()
        {
            // Left null so that PluginControl can create the control on first use.
            _pControl = null;
        }


        #region IConnectionPlugin implementation
        public override Control PluginControl
        {
            get
            {
                // Created once; later reads return the same instance, so the entered field values
                // persist between calls.
                if (null == _pControl)
                    _pControl = new MySQLConnectionControl();
                return _pControl;
            }
        }

        public override bool TwoStageConnect
        {
            get { return true; }
        }

        public override System.Collections.IDictionary ConnectionParameters
        {
            get
            {
                // A new table is built on every read, so callers such as
                // ConnectionParametersStageTwo can add entries without affecting the control; with
                // no control the table stays empty.
                Hashtable ht = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

                MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;

                if (null != ctrl)
                {
                    string strPasswordKey;

                    ht[k_strParamService] = ctrl.ServiceName;
                    ht[k_strParamUsername] = ctrl.UserName;
                    ht[k_strParamPassword] = ctrl.Password;
                    // Stage one always sends a blank data store; ConnectionParametersStageTwo
                    // replaces it with the control's data store name.
                    ht[k_strParamDatastore] = string.Empty;

                    // The remembered-password marker is stored with the password key's name,
                    // "Password", as its value, not the password text.
                    if (ctrl.RememberPassword)
                    {
                        string strPasswordValue = k_strParamPassword;
                        strPasswordKey = PasswordRememberedParameterKey;
                        ht[strPasswordKey] = strPasswordValue;
                    }
                    else
                        ht.Remove(PasswordRememberedParameterKey);
                }

                return ht;
            }
            set
            {
                if (null != value)
                {
                    MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;

                    if (null != ctrl)
                    {
                        // The incoming dictionary must contain Service and Username entries, since
                        // they are read and converted to strings without a Contains check.
                        ctrl.ServiceName = value[k_strParamService].ToString();
                        ctrl.UserName = value[k_strParamUsername].ToString();

                        // The remember-password option is only ever switched on here; if the
                        // marker is absent, the control keeps its current checkbox state and
                        // password.
                        if (value.Contains(PasswordRememberedParameterKey))
                        {
                            ctrl.RememberPassword = true;

                            if (value.Contains(k_strParamPassword))
                                ctrl.Password = value[k_strParamPassword].ToString();
                        }
                    }
                }
            }
        }

        public override System.Collections.IDictionary ConnectionParametersStageTwo
        {
            get
            {
                // Starts from the stage-one table, so service, user name and password are included
                // alongside the data store.
                IDictionary idicRet = ConnectionParameters;

                MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;

                if (null != ctrl)
                {
                    idicRet[k_strParamDatastore] = ctrl.DataStoreName;
                }

                return idicRet;
            }
            set
            {
                if (null != value)
                {
                    MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;

                    // The value must also hold a DataStore entry; the remaining fields are then
                    // applied through the stage-one setter.
                    if (null != ctrl)
                        ctrl.DataStoreName = value[k_strParamDatastore].ToString();

                    ConnectionParameters = value;
                }
            }
        }

        public override string ConnectionName
        {
            get
            {
                MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;
                // Gives an empty string rather than null while no control exists.
                return null != ctrl ? ctrl.ConnectionName : string.Empty;
            }
            set
            {
                MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;
                if (null != ctrl)
                    ctrl.ConnectionName = value;
            }
        }

        public override string DefaultConnectionNamePrefix
        {
            get { return k_strDefaultConnPreName; }
        }

        public override string PasswordParameterKey
        {
            get { return k_strParamPassword; }
        }

        public override string ProviderName
        {
            get { return "OSGeo.MySQL.4.2"; }
        }


        #region Framework Reserved
        /// <summary>
        /// Passes this plugin to the control whenever the note state changes; nothing happens
        /// before the control exists.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            MySQLConnectionControl ctrl = _pControl as MySQLConnectionControl;
            if (null != ctrl)
                ctrl.SetPlugin(this);
        }
        #endregion
        #endregion

        #region Class Data Members
        /// <summary>
        /// Declared as Control, so each member casts it with as and skips its work when the cast
        /// yields null.
        /// </summary>
        protected Control _pControl;
        #endregion
    }
}
