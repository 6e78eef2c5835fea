/*
 * Adapts a connection control to the BaseDataConnectPlugin contract for the
 * OSGeo.SQLServerSpatial.4.2 provider, which connects in two stages. Stage one carries the service
 * and credentials, and stage two adds the data store. Getters read from the control that
 * PluginControl creates on first use. Setters copy a table back into it, with the stage-two setter
 * running the stage-one setter before the data store. With Windows authentication, empty
 * credentials are exported, and the setters index keys directly instead of first checking
 * Contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class SqlServerSpatialConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read; the other accessors check it and never create
        /// it.
        /// </summary>
        protected Control _pControl;

        protected static string k_strDefaultConnPreName = "SqlServerSpatial";

        /// <summary>
        /// Key names shared by getters and setters. The password key is also returned by
        /// PasswordParameterKey and stored as the remembered-password marker's value.
        /// </summary>
        protected static string k_strParamService = "Service";
        protected static string k_strParamDatastore = "DataStore";
        protected static string k_strParamUsername = "Username";
        protected static string k_strParamPassword = "Password";

        #region Constructors
        public SqlServerSpatialConnectionPlugin()
            : base()
        {
            try
            {
                _pControl = null;
            }
            catch
            {
              Dispose();
              throw;
            }
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Both branches end in base.Dispose. The empty try keeps that call in a finally, so it
        /// still runs if cleanup placed in the try throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion Methods

        #region Properties

        public override Control PluginControl
        {
            get
            {
                // The control is created once and then reused, so later reads return the same
                // instance and its entered values.
                if (null == _pControl)
                    _pControl = new SqlServerSpatialConnectionControl();

                return _pControl;
            }
        }

        public override bool TwoStageConnect
        {
            // MarshalAs U1 returns the flag as a one-byte boolean to native callers.
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return true; //SQL Spatial plugin provides feature sources. Therefore it needs to show the provider specific panel
            }
        }

        public override IDictionary ConnectionParameters
        {
            get
            {
                try
                {
                    Hashtable oParams = (new Hashtable(StringComparer.CurrentCultureIgnoreCase));

                    // Casting a null field gives null, so before PluginControl has run the result
                    // is an empty table.
                    SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                      #region MyRegion
                      string strService = ctrl.ServiceName;

                      oParams[k_strParamService] = strService;
                      // With Windows authentication, user name and password go out as empty
                      // strings whatever the control holds. Example: WindowsAuthentication true
                      // and UserName "sa" give Username="" and Password="".
                      oParams[k_strParamUsername] = (ctrl.WindowsAuthentication ? "" : ctrl.UserName);
                      oParams[k_strParamPassword] =  (ctrl.WindowsAuthentication ? "" : ctrl.Password);

                      // Always empty at stage one; ConnectionParametersStageTwo replaces it with
                      // the control's data store.
                      oParams[k_strParamDatastore] = string.Empty;

                      // The marker's value is the password key name, not the password. The marker
                      // is present only while RememberPassword is true.
                      if (ctrl.RememberPassword)
                          oParams[PasswordRememberedParameterKey] = k_strParamPassword;
                      else
                          oParams.Remove(PasswordRememberedParameterKey);
                      #endregion MyRegion
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                    return oParams;
                }
                catch{throw;}
            
            }

            set
            {
                try
                {
                    // A null table or a control not yet created makes the setter a no-op; it does
                    // not create the control.
                    if (value != null && null != _pControl)
                    {
                      #region MyRegion
                      SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;

                      // Service and Username must both be in the dictionary. A missing key gives
                      // null and ToString then throws.
                      ctrl.ServiceName = value[k_strParamService].ToString();
                      ctrl.UserName = value[k_strParamUsername].ToString();

                      // RememberPassword is only ever set to true here, so a table without the
                      // marker leaves the control's previous choice in place. The password is
                      // restored only when both the marker and the Password key are present.
                      if (value.Contains(PasswordRememberedParameterKey))
                      {
                        ctrl.RememberPassword = true;
                        if (value.Contains(k_strParamPassword))
                          ctrl.Password = value[k_strParamPassword].ToString();
                      }
                      #endregion MyRegion
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                }
                catch{throw;}
            
            }
        }

        public override IDictionary ConnectionParametersStageTwo
        {
            get
            {
                try
                {
                    //Start out with base parameters
                    IDictionary oParams = this.ConnectionParameters;

                    // Written after the stage-one table is built, replacing its empty DataStore
                    // entry with the control's choice.
                    SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                      oParams[k_strParamDatastore] = ctrl.DataStoreName;
                    }

                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                    return oParams;
                }
                catch{throw;}
            }
            set
            {
                try
                {
                    // Stage one runs first. The DataStore key must then hold a non-null value, or
                    // ToString throws after stage one has already changed the control.
                    if (value != null && null != _pControl)
                    {
                      #region MyRegion
                      this.ConnectionParameters = value;
                      ((SqlServerSpatialConnectionControl)_pControl).DataStoreName = value[k_strParamDatastore].ToString();
                      #endregion MyRegion
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                }
                catch{throw;}
            
            }
        }

        public override string ConnectionName
        {
            get
            {
                try
                {
                    // Casting a null field gives null, so before PluginControl has run this
                    // returns string.Empty.
                    SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string strRet = ctrl.ConnectionName;
                        GC.KeepAlive(this);
                        return strRet;
                    }
                    GC.KeepAlive(this);
                    return string.Empty;
                }
                catch{throw;}
            }
            set
            {
                try
                {
                    SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        ctrl.ConnectionName = value;
                    }
                    GC.KeepAlive(this);
                }
                catch{throw;}
            }
        }

        public override string DefaultConnectionNamePrefix
        {
            get
            {
                return k_strDefaultConnPreName;
            }
        }

        /// <summary>
        /// Names the entry that holds the password: the same key the getters write and the
        /// remembered-password marker points to.
        /// </summary>
        public override string PasswordParameterKey
        {
            get
            {
                return k_strParamPassword;
            }
        }

        public override string ProviderName
        {
            get
            {
                return "OSGeo.SQLServerSpatial.4.2";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            SqlServerSpatialConnectionControl ctrl = (SqlServerSpatialConnectionControl)_pControl;
            if (null != ctrl)
              ctrl.SetPlugin(this);
        }
        #endregion Properties

    }//SqlServerSpatialConnectionPlugin

}
