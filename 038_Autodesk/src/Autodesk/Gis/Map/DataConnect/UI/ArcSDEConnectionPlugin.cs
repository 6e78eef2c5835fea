using System;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Plug-in for the ArcSDE provider. The connection panel is created lazily and owned here, and
    /// the connection runs in two stages, with the datastore supplied only in the second.
    /// </summary>
    public class ArcSDEConnectionPlugin : BaseDataConnectPlugin
    {
        #region "Data Members"

        // Connection parameters MapGuide uses for configuring their providers.
        protected static string k_strDefaultConnPreName = "ArcSDE";  //NOXLATE
        protected static string k_strParamServer = "Server";  //NOXLATE
        protected static string k_strParamDatastore = "Datastore";  //NOXLATE
        protected static string k_strParamInstance = "Instance";  //NOXLATE
        protected static string k_strParamUsername = "Username";  //NOXLATE
        protected static string k_strParamPassword = "Password";  //NOXLATE

        protected string _pVersionName;

        // Connection UI
        protected Control _pControl;
        #endregion

        #region "Constructor and Destructor"

        public ArcSDEConnectionPlugin()
        {
            // Same guard as the control constructor: the object is disposed if initialization
            // throws.
            bool disposing = false;
            try
            {
                _pControl = null;

                disposing = true;
            }
            finally
            {
                if (!disposing)
                    Dispose(true);
            }
        }

        #endregion "Constructor and Destructor End"

        #region Base Data Connect Plugin Overrides

        // Gets the connection panel user interface for specifying connection
        // parameters for the ArcSDE provider.
        public override Control PluginControl
        {
            get
            {
                // Created on first access and reused afterwards; the parameter properties below do
                // nothing, or ignore the panel, until this has run.
                if (null == _pControl)
                {
                    _pControl = new ArcSDEConnectionControl();
                }
                return (_pControl);
            }
        }

        // Gets whether this provider requires more than one connection stage
        // to be used before obtaining a connection.
        public override bool TwoStageConnect
        {
            get
            {
                return (true);
            }
        }

        // Gets the current set of connection parameters.
        // Once the current parameter assignments are complete, they are returned
        // to the caller of this method.
        public override IDictionary ConnectionParameters
        {
            get
            {
                // Keys are compared without regard to case, so lookups by key spelling such as
                // "server" or "Server" find the same entry.
                Hashtable parameters = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

                ArcSDEConnectionControl arcSDEPanel = _pControl as ArcSDEConnectionControl;
                if (null != arcSDEPanel)
                {
                    // Server name connection parameter
                    parameters[k_strParamServer] = arcSDEPanel.ServerName;
                    // Instance name connection parameter
                    parameters[k_strParamInstance] = arcSDEPanel.InstanceName;
                    // User name parameter, empty with Windows authentication
                    parameters[k_strParamUsername] = arcSDEPanel.WindowsAuthentication ? "" : arcSDEPanel.UserName;
                    // User password parameter, empty with Windows authentication
                    parameters[k_strParamPassword] = arcSDEPanel.WindowsAuthentication ? "" : arcSDEPanel.Password;
                    //set default value for datastore
                    parameters[k_strParamDatastore] = string.Empty;
                    // Indicate connection password parameter should be remembered for future connections with this provider
                    if (arcSDEPanel.RememberPassword)
                    {
                        // This ties to a field stored in the FDO connection object, defined above by the property PasswordParameterKey
                        string password = k_strParamPassword;
                        // The remembered-password entry maps that key to the name of the password
                        // parameter, not to the password itself.
                        string passwordRemember = PasswordRememberedParameterKey;
                        parameters[passwordRemember] = password;
                    }
                    else
                    {
                        // Removing the key from the new table is a no-op; its only effect is that
                        // the key is left out of the result.
                        parameters.Remove(PasswordRememberedParameterKey);
                    }
                }

                return (parameters);
            }
            set
            {
                if (null != value && null != _pControl)
                {
                    //assign the connection properties that are known before the datastore is chosen.
                    //this is everything needed to create an FDO connection except the connection state.
                    ArcSDEConnectionControl panel = _pControl as ArcSDEConnectionControl;
                    // Server, Instance and Username are indexed directly, so all three keys must exist.
                    panel.ServerName = value[k_strParamServer].ToString();
                    panel.InstanceName = value[k_strParamInstance].ToString();
                    panel.UserName = value[k_strParamUsername].ToString();

                    // Remember-password is only ever switched on here; when the key is absent the
                    // panel's current setting is kept.
                    if (value.Contains(PasswordRememberedParameterKey))
                    {
                        panel.RememberPassword = true;
                        if (value.Contains(k_strParamPassword))
                        {
                            panel.Password = value[k_strParamPassword].ToString();
                        }
                    }
                }
            }
        }

        // The datastore is only specified in the second connection stage
        public override IDictionary ConnectionParametersStageTwo
        {
            get
            {
                // Builds on the stage-one table, so everything there also appears here, with the
                // empty datastore replaced by the panel's choice.
                IDictionary parameters = this.ConnectionParameters;

                ArcSDEConnectionControl arcSDEPanel = _pControl as ArcSDEConnectionControl;
                if (null != arcSDEPanel)
                {
                    parameters[k_strParamDatastore] = arcSDEPanel.DataStoreName;
                }

                return (parameters);
            }
            set
            {
                if (null != value && null != _pControl)
                {
                    Control control = _pControl;
                    // The stage-one setter runs first; then the datastore is applied, and that key
                    // must be present in the table.
                    this.ConnectionParameters = value;
                    ((ArcSDEConnectionControl)control).DataStoreName = value[k_strParamDatastore].ToString();
                }
            }
        }

        // Get/set the current connection name.
        public override string ConnectionName
        {
            get
            {
                ArcSDEConnectionControl arcSDEPanel = _pControl as ArcSDEConnectionControl;
                if (null != arcSDEPanel)
                {
                    return (arcSDEPanel.ConnectionName);
                }

                return (string.Empty);
            }
            set
            {
                ArcSDEConnectionControl arcSDEPanel = _pControl as ArcSDEConnectionControl;
                if (null != arcSDEPanel)
                {
                    arcSDEPanel.ConnectionName = value;
                }
            }
        }

        // Gets the default prefix to use when this plug-in is used
        public override string DefaultConnectionNamePrefix
        {
            get
            {
                return (k_strDefaultConnPreName);
            }
        }

        // Gets the password parameter for assigning the connection password.
        public override string PasswordParameterKey
        {
            get
            {
                return (k_strParamPassword);
            }
        }

        // Gets the FDO provider name to connect to.
        public override string ProviderName
        {
            get
            {
                return ("OSGeo.ArcSDE.4.2");
            }
        }

        #endregion  // DataConnectPlugin Overrides

        #region "Protected Helper Methods"

        /// <summary>
        /// Reinitializes the panel from the plug-in's current state, and through SetPlugin this
        /// also recomputes which controls are enabled.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // Update the user controls (enables/disables controls for us)
            ArcSDEConnectionControl panel = _pControl as ArcSDEConnectionControl;
            if (null != panel)
            {
                panel.SetPlugin(this);
            }
        }

        public override void BeforeConnect()
        {
            ArcSDEConnectionControl arcSDEPanel = _pControl as ArcSDEConnectionControl;
            if (null != arcSDEPanel)
            {
                // Pushes the selected version onto the feature source before connecting; nothing
                // happens when no panel has been created.
                arcSDEPanel.SetVersion();
            }
        }

        // get/set VersionName
        public string VersionName
        {
            get
            {
                return (_pVersionName);
            }
            set
            {
                _pVersionName = (value);
            }
        }

        #endregion // Protected Helper Methods
    }
}
