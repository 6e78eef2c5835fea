/*
 * Adapts a connection control to the BaseDataConnectPlugin contract for the OSGeo.WMS.4.2
 * provider, and serves as the base of WmtsConnectionPlugin, which uses its public key names. The
 * ConnectionParameters getter builds a FeatureServer URL from the control's server address, with
 * the version query parameter always set from the control. It then adds credentials, proxy
 * settings and the remember-password marker. The setter reads the table back and creates the
 * control through PluginControl if needed. ConnectionName and ServerName forward to the control,
 * returning an empty string or ignoring writes until it exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using System.Collections.Specialized;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class WMSConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read. The WMTS subclass stores its own control type in
        /// this same field.
        /// </summary>
        protected Control _pControl;

        /// <summary>
        /// Public and static. WmtsConnectionPlugin reads the key names and hides this prefix with
        /// its own value.
        /// </summary>
        public static string k_strDefaultConnPreName = "WMS";

        public static string k_strParamFeatureServer = "FeatureServer";
        public static string k_strParamUsername = "Username";
        public static string k_strParamPassword = "Password";

        public static string k_strParamProxyServer = "ProxyServerName";
        public static string k_strParamProxyPort = "ProxyServerPort";
        public static string k_strParamProxyUserName = "ProxyServerUsername";
        public static string k_strParamProxyPassword = "ProxyServerPassword";

        #region Constructors
        public WMSConnectionPlugin()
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
            // Managed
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
                // The control is created once and then reused; WmtsConnectionPlugin overrides this
                // getter to create its own control type.
                if (null == _pControl)
                    _pControl = new WMSConnectionControl();

                return _pControl;
            }
        }

        public override IDictionary ConnectionParameters
        {
            get
            {
                try
                {
                    Hashtable oParams = (new Hashtable(StringComparer.CurrentCultureIgnoreCase));

                    WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                      #region MyRegion
                      String strCapabilities;
                      string strVersion;

                      string url = ctrl.ServerName;
                      string server;
                      if (!url.Contains("?"))
                      {
                        strVersion = ctrl.Version;
                        strCapabilities = "?version=";
                        server = ctrl.ServerName + strCapabilities + strVersion;
                        oParams[k_strParamFeatureServer] = server;
                      }
                      else
                      {                        
                        url = ctrl.ServerName;
                        string delimiter = "?";
                        NameValueCollection qscoll;

                        // IndexOf finds the first "?". baseurl keeps that "?", and
                        // ParseQueryString skips the one that starts the query part.
                        int index = url.IndexOf(delimiter);
                        string baseurl = ctrl.ServerName.Substring(0, index + 1);

                        // get the original query string parameters
                        string query = ctrl.ServerName.Substring(index);
                        qscoll = HttpUtility.ParseQueryString(query);

                        // if the query does not contain the version then add it
                        if (qscoll.Get("version") == null)
                        {
                          strVersion = ctrl.Version;
                          qscoll.Add("version", strVersion);
                        }
                        else // the set version is selected in a drop-down menu 
                        {
                          strVersion = ctrl.Version;
                          qscoll.Set("version", strVersion);
                        }
                        // The collection is written back as a query string and joined to baseurl,
                        // which already ends in "?".
                        url = qscoll.ToString();
                        oParams[k_strParamFeatureServer] = baseurl + url;
                      }

                      // Credentials and proxy settings are copied as the control holds them.
                      oParams[k_strParamUsername] = ctrl.UserName;
                      oParams[k_strParamPassword] = ctrl.Password;

                      oParams[k_strParamProxyServer] = ctrl.ProxyServer;
                      oParams[k_strParamProxyPort] = ctrl.ProxyPort;
                      oParams[k_strParamProxyUserName] = ctrl.ProxyUserName;
                      oParams[k_strParamProxyPassword] = ctrl.ProxyPassword;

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
                    if (value != null)
                    {
                      #region MyRegion 
                      WMSConnectionControl ctrl = (WMSConnectionControl)PluginControl;
                      // This runs before the null check; PluginControl creates the control if needed.
                      // FeatureServer and all four proxy keys must be present, and credentials and
                      // the remember option are not restored.
                      ctrl.ServerName = value[k_strParamFeatureServer].ToString();

                      if (ctrl != null)
                      {
                        ctrl.ProxyServer = value[k_strParamProxyServer].ToString();
                        ctrl.ProxyPort = value[k_strParamProxyPort].ToString();
                        ctrl.ProxyUserName = value[k_strParamProxyUserName].ToString();
                        ctrl.ProxyPassword = value[k_strParamProxyPassword].ToString();
                      }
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
                    WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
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
                    WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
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
        /// Names the entry that holds the password: the same key the getter writes and the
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
                return "OSGeo.WMS.4.2";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
            if (null != ctrl)
              ctrl.SetPlugin(this);
        }

        /// <summary>
        /// Plain pass-through to the control's server address, without the version handling done in
        /// ConnectionParameters. The setter does not create the control.
        /// </summary>
        public String ServerName
        {
            set
            {
                try
                {
                    WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        ctrl.ServerName = value;
                    }
                    GC.KeepAlive(this);
                }
                catch{throw;}
            }

            get
            {
                try
                {
                    WMSConnectionControl ctrl = (WMSConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string strRet = ctrl.ServerName;
                        GC.KeepAlive(this);
                        return strRet;
                    }
                    GC.KeepAlive(this);
                    return string.Empty;
                }
                catch{throw;}
            }

        }
        #endregion Properties   
    }//WMSConnectionPlugin

}
