/*
 * Adapts a connection control to the BaseDataConnectPlugin contract for the OSGeo.PostgreSQL.4.2
 * provider, which connects in two stages. ConnectionParameters turns the control's service, user
 * name, password and remember-password choice into a case-insensitive table with an empty
 * DataStore. ConnectionParametersStageTwo starts from that table and fills in the data store
 * chosen in the control. The setters run the same path backward, and the stage-two setter applies
 * the stage-one setter before the data store. All of this works only after PluginControl has
 * created the control; before that, getters give an empty table or string and setters change
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class PostGISConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read; the other accessors check it and never create
        /// it.
        /// </summary>
        protected Control _pControl;

        protected static string k_strDefaultConnPreName = "PostgreSQL";
        /// <summary>
        /// Key names shared by the getters and setters. The password key is also what
        /// PasswordParameterKey returns and what the remembered-password marker holds, so all three
        /// name the same entry.
        /// </summary>
        protected static string k_strParamService = "Service";
        protected static string k_strParamDatastore = "DataStore";
        protected static string k_strParamUsername = "Username";
        protected static string k_strParamPassword = "Password";

        #region Constructors
        public PostGISConnectionPlugin()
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
                    _pControl = new PostGISConnectionControl();

                return _pControl;
            }
        }

        /// <summary>
        /// MarshalAs U1 returns the flag as a one-byte boolean to native callers.
        /// </summary>
        public override bool TwoStageConnect
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                return true; //postGIS plugin provides feature sources. Therefore it needs to show the provider specific panel
            }
        }

        public override IDictionary ConnectionParameters
        {
            get
            {
                try
                {
                    // Keys compare with CurrentCultureIgnoreCase, and a new table is built on each
                    // read.
                    Hashtable oParams = (new Hashtable(StringComparer.CurrentCultureIgnoreCase));

                    PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string strService = ctrl.ServiceName;
                        oParams[k_strParamService] = strService;

                        string user = ctrl.UserName;
                        oParams[k_strParamUsername] = user;

                        string password = ctrl.Password;
                        oParams[k_strParamPassword] = password;

                        // Stage one always sends an empty DataStore; ConnectionParametersStageTwo
                        // overwrites this entry with the control's choice.
                        oParams[k_strParamDatastore] = string.Empty;

                        // The marker's value is the password key name, not the password, so a
                        // reader can find which entry holds it. The marker is present only while
                        // RememberPassword is true.
                        if (ctrl.RememberPassword)
                            oParams[PasswordRememberedParameterKey] = k_strParamPassword;
                        else
                            oParams.Remove(PasswordRememberedParameterKey);
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                    return oParams;
                }
                catch { throw; }

            }

            set
            {
                try
                {
                    // A null table is ignored. A key that is absent or holds null leaves the
                    // matching control value unchanged.
                    if (value != null)
                    {
                        PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                        if (ctrl != null)
                        {
                            object oSvc = null;
                            if (value.Contains(k_strParamService))
                            {
                                oSvc = value[k_strParamService];
                                if (oSvc != null)
                                    ctrl.ServiceName = oSvc.ToString();
                            }

                            object objUser = null;
                            if (value.Contains(k_strParamUsername))
                            {
                                objUser = value[k_strParamUsername];
                                if (objUser != null)
                                    ctrl.UserName = objUser.ToString();
                            }

                            // Remember-password follows only whether the marker key is present,
                            // whatever its value. The password is restored only when both the
                            // marker and the Password key are present. A table without the marker
                            // therefore clears the option but leaves the control's current
                            // password text as it was.
                            ctrl.RememberPassword = value.Contains(PasswordRememberedParameterKey);
                            if (ctrl.RememberPassword && value.Contains(k_strParamPassword))
                            {
                                object objPassword = value[k_strParamPassword];
                                if (objPassword != null)
                                    ctrl.Password = objPassword.ToString();
                            }
                            GC.KeepAlive(this);// Keep the plugin alive while exporting parameters to maintain a back pointer
                        }
                    }//if

                }
                catch { throw; }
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

                    // Filled in after the stage-one table is built, so the control's data store
                    // replaces the empty DataStore entry. Example: service "db1" and data store
                    // "parcels" give Service=db1 and DataStore=parcels in one table.
                    PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string dataStore = ctrl.DataStoreName;
                        oParams[k_strParamDatastore] = dataStore;
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                    return oParams;
                }
                catch { throw; }
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        // Stage one is applied first, so service, user and password are in place
                        // before the data store. A DataStore entry that is missing or null leaves
                        // the control's data store as it was.
                        this.ConnectionParameters = value;
                        PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                        if (ctrl != null)
                        {
                            if (value.Contains(k_strParamDatastore))
                            {
                                object oDataStore = value[k_strParamDatastore];
                                if (oDataStore != null)
                                    ctrl.DataStoreName = oDataStore.ToString();
                            }
                            GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer
                        }
                    }
                }
                catch { throw; }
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
                    PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string strRet = ctrl.ConnectionName;
                        GC.KeepAlive(this);
                        return strRet;
                    }
                    GC.KeepAlive(this);
                    return string.Empty;
                }
                catch { throw; }
            }
            set
            {
                try
                {
                    PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        ctrl.ConnectionName = value;
                    }
                    GC.KeepAlive(this);
                }
                catch { throw; }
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
                return "OSGeo.PostgreSQL.4.2";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            PostGISConnectionControl ctrl = (PostGISConnectionControl)_pControl;
            if (null != ctrl)
                ctrl.SetPlugin(this);
        }
        #endregion Properties

    }//PostGISConnectionPlugin

}
