/*
 * Adapts a connection control to the BaseDataConnectPlugin contract for the OSGeo.WFS.4.2
 * provider. The ConnectionParameters getter turns the control's server address into a
 * FeatureServer URL that always carries a version query parameter. It then adds credentials, proxy
 * settings, the remember-password marker, and the InvertAxis and RestrictToBBox flags as "True" or
 * "False" strings. The setter copies a table back into the control and stores the full
 * FeatureServer URL as the server name, so the next read parses that URL again. Only PluginControl
 * creates the control; until then, reads give an empty table and writes leave the control
 * untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using System.Collections.Specialized;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class WFSConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read; the other accessors check it and never create
        /// it.
        /// </summary>
        protected Control _pControl;

        protected static string k_strDefaultConnPreName = "WFS";

        protected static string k_strParamFeatureServer = "FeatureServer";
        protected static string k_strParamUsername = "Username";
        protected static string k_strParamPassword = "Password";

        protected static string k_strParamProxyServer = "ProxyServerName";
        protected static string k_strParamProxyPort = "ProxyServerPort";
        protected static string k_strParamProxyUserName = "ProxyServerUsername";
        protected static string k_strParamProxyPassword = "ProxyServerPassword";
        /// <summary>
        /// Flag keys. Their values are written as Boolean.TrueString or Boolean.FalseString and
        /// read back by exact comparison with "True".
        /// </summary>
        protected static string k_strParamInvertAxis = "InvertAxis";
        protected static string k_strParamRestrictToBBox = "RestrictToBBox";

        #region Constructors
        public WFSConnectionPlugin()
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
                // The control is created once and then reused, so later reads return the same
                // instance and its entered values.
                if (null == _pControl)
                    _pControl = new WFSConnectionControl();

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

                    WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                      #region MyRegion
                      string strServerName = ctrl.ServerName;

                      if (!strServerName.Contains("?"))
                      {
                          string strVersion = ctrl.Version;
                          string strCapabilities = "?version=";
                          string url = ctrl.ServerName + strCapabilities + strVersion;
                          oParams[k_strParamFeatureServer] = url;
                      }
                      else
                      {
                          string version;
                          string url = ctrl.ServerName;
                          string delimiter = "?";
                          NameValueCollection qscoll;
                          // IndexOf finds the first "?". baseurl keeps that "?", and the query
                          // part also starts with it; ParseQueryString skips a leading "?".
                          int index = url.IndexOf(delimiter);
                          string baseurl = ctrl.ServerName.Substring(0, index + 1);
                          // get the original query string parameters
                          string query = ctrl.ServerName.Substring(index);
                          qscoll = HttpUtility.ParseQueryString(query);
                          if (qscoll.Get("version") == null)
                          {
                              version = ctrl.Version;
                              qscoll.Add("version", version);
                          }
                          else if (!ctrl.IsVersionDefault)
                          {
                              version = ctrl.Version;
                              qscoll.Set("version", version);
                          }
                          // The collection is written back as a query string and joined to
                          // baseurl, which already ends in "?".
                          url = qscoll.ToString();
                          oParams[k_strParamFeatureServer] = baseurl + url;
                      }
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

                      // Stored as strings, not bools, so the setter's string comparison can read
                      // them back.
                      oParams[k_strParamInvertAxis] = ctrl.InvertAxis ? Boolean.TrueString : Boolean.FalseString;
                      oParams[k_strParamRestrictToBBox] = ctrl.RestrictToBBox ? Boolean.TrueString : Boolean.FalseString;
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
                      // Read before the control check, so FeatureServer must be present even when
                      // no control exists. The full URL, version included, becomes ServerName, and
                      // the next getter call takes the "?" branch.
                      String strServerName = value[k_strParamFeatureServer].ToString();
                      WFSConnectionControl ctrl;

                      ctrl = (WFSConnectionControl)_pControl;
                      if (null != ctrl)
                      {
                        ctrl.ServerName = strServerName;
                      }
                      GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                      // The control is fetched again. When it exists, all four proxy keys must
                      // hold non-null values, or ToString throws after ServerName has already been
                      // set.
                      ctrl = (WFSConnectionControl)_pControl;
                      if (null != ctrl)
                      {
                        ctrl.ProxyServer = value[k_strParamProxyServer].ToString();
                        ctrl.ProxyPort = value[k_strParamProxyPort].ToString();
                        ctrl.ProxyUserName = value[k_strParamProxyUserName].ToString();
                        ctrl.ProxyPassword = value[k_strParamProxyPassword].ToString();
                      }

                      // InvertAxis and RestrictToBBox are set only when the control
                      // already exists.
                      if (null != ctrl)
                      {
                        // The comparison is ordinal and case-sensitive: "True" sets the flag,
                        // while "true" or "False" clears it.
                        ctrl.InvertAxis = value[k_strParamInvertAxis].ToString().Equals(Boolean.TrueString);

                        ctrl.RestrictToBBox = value[k_strParamRestrictToBBox].ToString().Equals(Boolean.TrueString);
                      }
                      #endregion MyRegion
                    }
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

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
                    WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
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
                    WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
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
                return "OSGeo.WFS.4.2";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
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
                    WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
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
                    WFSConnectionControl ctrl = (WFSConnectionControl)_pControl;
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
    }//WFSConnectionPlugin

}
