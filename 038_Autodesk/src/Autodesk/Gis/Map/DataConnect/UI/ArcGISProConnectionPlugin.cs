/*
 * Maps the fields of an ArcGISProConnectionControl to and from a case-insensitive dictionary of
 * FDO connection parameters, which the base plugin copies onto a newly created feature source. The
 * control is created lazily by PluginControl, and every other member checks for it, so before the
 * control exists the parameters are empty and the connection name is blank. In FILE mode only the
 * file location is sent. Any other mode sends the server, instance, version, credentials and
 * authentication mode, and the second stage of the connect adds the chosen datastore.
 * PluginNoteStateChanged, which the base calls on Attach and Detach, hands this plugin to the
 * control so it can refresh itself.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Autodesk.Gis.Map.UI;
using Autodesk.AutoCAD.Interop;
using System.Collections.Generic;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ArcGISProConnectionPlugin : BaseDataConnectPlugin
    {
        #region Data Member

        /// <summary>
        /// Returned by DefaultConnectionNamePrefix; the base Attach builds a unique connection name
        /// from it when no feature source name is given.
        /// </summary>
        protected static string k_strDefaultConnPreName = "ArcGISPro";
        protected static string k_strParamServer = "SDE Server";
        protected static string k_strParamDatastore = "SDE Datastore";
        protected static string k_strParamInstance = "SDE Instance";
        protected static string k_strParamUsername = "Username";
        protected static string k_strParamPassword = "Password";
        protected static string k_strParamVerison = "Version";
        /// <summary>
        /// This key and the three before it are written only in the non-FILE branch of
        /// ConnectionParameters.
        /// </summary>
        protected static string k_strParamAuthenticationMode = "AUTHENTICATION_MODE";
        protected static string k_strParamMode= "Mode";
        protected static string k_strParamFileLocation = "FileLocation";
        /// <summary>
        /// Compared case-sensitively against the control's Mode, so only the exact text "FILE"
        /// takes the file branch; every other value, "SDE" included, takes the server branch.
        /// </summary>
        protected static string k_strModeFile = "FILE";
        protected static string k_strModeSDE = "SDE";
        /// <summary>
        /// Written when the control uses Windows authentication and DBMS otherwise; on reload only
        /// an exact "OSA" turns Windows authentication back on.
        /// </summary>
        protected static string k_strAuthenticationModeOSA = "OSA";
        protected static string k_strAuthenticationModeDBMS = "DBMS";
   
        /// <summary>
        /// Backs the public VersionName property only; the version sent to the provider is read
        /// from the control, not from here.
        /// </summary>
        protected string _pVersionName;
        protected Control _pControl;

        #endregion



        #region Methods

    

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ArcGISProConnectionPlugin()
        {
            bool bConstructing = false;
            try
            {
               

                _pControl = null;
                bConstructing = true;
               

            }
            finally
            {
                if (!bConstructing)
                {
                    Dispose(true);
                }
            }
        }

      
        #endregion


        #region Properties

        /// <summary>
        ///Overides the active Plugin UI control method.
        /// </summary>
        /// This property overrides the property of the base interface :  PluginControl
        public override Control PluginControl
        {
            get
            {
                // First read creates the control; until then the parameter and name getters return
                // empty values and their setters do nothing.
                if (null == _pControl)
                {
                    _pControl = new ArcGISProConnectionControl();
                }
                return _pControl;
            }
        }

        /// <summary>
        ///Whether to call FeaturDataCallback() twice during feature class selection user interaction.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::TwoStageConnect
        public override bool TwoStageConnect
        {
            get
            {
                // True, so the base ConnectWithName reads ConnectionParametersStageTwo, with the
                // datastore, when it creates a new feature source.
                return true;
            }
        }

        public override IDictionary ConnectionParameters
        {
            get 
            {
                // Case-insensitive keys, so "username" and "Username" address the same entry.
                IDictionary parameters = new Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
                ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
                if(null != control)
                {
                    string mode = control.Mode;
                    parameters[k_strParamMode] = mode;
                    // Example: Mode "FILE" with location "C:\a.gdb" gives just {Mode=FILE,
                    // FileLocation=C:\a.gdb}; no credential or remember-password keys are added.
                    if(parameters[k_strParamMode].Equals(k_strModeFile))
                    {
                        string strDatasource =  control.FileLocation;
                        parameters[k_strParamFileLocation] = strDatasource;
                    }
                    else
                    {
                        string strServerName = control.ServerName;
                        parameters[k_strParamServer] = strServerName;

                        string strInstanceName = control.InstanceName;
                        parameters[k_strParamInstance] = strInstanceName;
                        string strUserName;
                        // With Windows authentication the user name and password are sent empty
                        // and the mode is OSA, whatever the text boxes hold.
                        if(control.WindowsAuthentication)
                        {
                            strUserName = "";
                        }
                        else
                        {
                             strUserName = control.UserName;
                        }
                        parameters[k_strParamUsername] = strUserName;

                        string strUserPassword;
                        if (control.WindowsAuthentication)
                        {
                            strUserPassword = "";
                        }
                        else
                        {
                            strUserPassword = control.Password;
                        }
                        parameters[k_strParamPassword] = strUserPassword;

                        string strVersion = control.VersionName;
                        parameters[k_strParamVerison] = strVersion;
                        string strAuthenticationMode;
                        if (control.WindowsAuthentication)
                        {
                            strAuthenticationMode = k_strAuthenticationModeOSA;
                        }
                        else
                        {
                            strAuthenticationMode = k_strAuthenticationModeDBMS;
                        }
                        parameters[k_strParamAuthenticationMode] = strAuthenticationMode;

                        // Left empty at stage one; ConnectionParametersStageTwo overwrites it with
                        // the datastore picked in the control.
                        parameters[k_strParamDatastore] = String.Empty;
                        if (control.RememberPassword)
                        {
                            // The value is the name of the password key; the setter below only
                            // tests whether this key is present.
                            parameters[PasswordRememberedParameterKey] = k_strParamPassword;
                        }
                        else
                        {
                            parameters.Remove(PasswordRememberedParameterKey);
                        }
                    }
                }
                return parameters;
            }
            set
            {
                // Ignored until PluginControl has been read, so saved parameters must be applied
                // after the control exists.
                if (value != null && null != _pControl)
                {
                    ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
                    // This is to re-load previous connection parameters...
                    control.Mode = Convert.ToString(value[k_strParamMode]);
                    // Both mode-specific groups are loaded whatever the mode; Convert.ToString
                    // turns a missing key into an empty string.
                    control.FileLocation = Convert.ToString(value[k_strParamFileLocation]);

                    control.ServerName = Convert.ToString(value[k_strParamServer]);
                    control.InstanceName = Convert.ToString(value[k_strParamInstance]);
                    control.VersionName = Convert.ToString(value[k_strParamVerison]);
                    control.UserName = Convert.ToString(value[k_strParamUsername]);
                    if (Convert.ToString(value[k_strParamAuthenticationMode]).Equals(k_strAuthenticationModeOSA))
                    {
                        control.WindowsAuthentication = true;
                    }
                    else
                    {
                        control.WindowsAuthentication = false;
                    }

                    // The password is restored only when the remember flag was saved; otherwise
                    // the control's password and remember option are left as they were.
                    if (value.Contains(PasswordRememberedParameterKey))
                    {
                        control.RememberPassword = true;
                        if (value.Contains(k_strParamPassword))
                        {
                            control.Password = value[k_strParamPassword].ToString();
                        }
                    }
                }
            }
        }

        public override IDictionary ConnectionParametersStageTwo
        {
            get
            {
                // Builds on the full stage-one dictionary, so in FILE mode the result also carries
                // the SDE Datastore key.
                IDictionary parameters = ConnectionParameters;
                 ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
                 if (null != control)
                 {
                     string strDatastore = control.DataStoreName;
                     parameters[k_strParamDatastore] = strDatastore;
                 }
                return parameters;
            }
            set
            {
                if (value != null && null != _pControl)
                {
                    Control control = _pControl as Control;
                    // Restores the stage-one fields through the ConnectionParameters setter before
                    // setting the datastore.
                    ConnectionParameters = value;
                    ((ArcGISProConnectionControl)control).DataStoreName = value[k_strParamDatastore].ToString();
                }
            }
        }

        public override string ConnectionName
        {
            get
            {
                ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
                if (null != control)
                {
                    return control.ConnectionName;
                }
                return String.Empty;
            }
            set
            {
                ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
                if (null != control)
                {
                    control.ConnectionName = value;
                }
            }
        }

        public override string DefaultConnectionNamePrefix
        {
            get
            {
                return k_strDefaultConnPreName;
            }
        }

        #region PasswordParameterKey
        public override string PasswordParameterKey
        {
            get
            {
                return k_strParamPassword;
            }
        }
        #endregion

        #region ProviderName
        public override string ProviderName
        {
            get
            {
                // Fixed, so the provider name given to Attach does not change which provider the
                // base creates the feature source with.
                return "Autodesk.ArcGISPro.4.2";
            }
        }
        #endregion

        #region PluginNoteStateChanged
        /// <summary>
        /// Notify all observers on controls when the current observed object has been changed.
        /// This is to deliver state changes to plugin
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::PluginNoteStateChanged()
        public override void PluginNoteStateChanged()
        {
            ArcGISProConnectionControl control = _pControl as ArcGISProConnectionControl;
            if (null != control)
            {
                // Gives the control this plugin so it can fill its fields from the attached
                // feature source or start a new connection.
                control.SetPlugin(this);
            }
        }
        #endregion

        /// <summary>
        /// Get/Set Configuration
        /// </summary>
        public string VersionName
        {
            get
            {
                return _pVersionName;
            }
            set
            {
                _pVersionName = value;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                base.Dispose(disposing);
                return;
            }
            base.Dispose(disposing);
        }
    }
}
