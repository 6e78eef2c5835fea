/*
 * Reuses WMSConnectionPlugin for the Autodesk.WMTS.4.2 provider, swapping in a
 * WmtsConnectionControl and its own name prefix. Its ConnectionParameters sends the server address
 * unchanged, without the WMS version-query handling, together with credentials, proxy settings and
 * the remember-password marker. ConnectionName, ServerName and PasswordParameterKey are inherited
 * and act on the same _pControl field that this class's PluginControl fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class WmtsConnectionPlugin : WMSConnectionPlugin
    {
        /// <summary>
        /// new hides the WMS prefix only for code in this class. Callers see "WMTS" through the
        /// DefaultConnectionNamePrefix override below, not through the field.
        /// </summary>
        public static new string k_strDefaultConnPreName = "WMTS";

        #region Constructors
        public WmtsConnectionPlugin()
            : base()
        {
            try
            {
                // Resets the inherited field, which the WMS constructor has already set to null.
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
        /// Forwards to WMSConnectionPlugin.Dispose, which in turn forwards to the base plugin.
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
                // Overrides the WMS getter, so the shared field holds a WMTS control created once
                // and reused.
                if (null == _pControl)
                    _pControl = new WmtsConnectionControl();

                return _pControl;
            }
        }

        public override string DefaultConnectionNamePrefix
        {
            get
            {
                return k_strDefaultConnPreName;
            }
        }


        public override string ProviderName
        {
            get
            {
                return "Autodesk.WMTS.4.2";
            }
        }
      
        public override IDictionary ConnectionParameters
        {
        get
        {
            try
            {
                Hashtable oParams = (new Hashtable(StringComparer.CurrentCultureIgnoreCase));


                WmtsConnectionControl ctrl = (WmtsConnectionControl)_pControl;
                if (ctrl != null)
                {
                  // FeatureServer is the raw server address; no version parameter is added or
                  // changed.
                  oParams[k_strParamFeatureServer] = ctrl.ServerName;
                  oParams[k_strParamUsername] = ctrl.UserName;
                  oParams[k_strParamPassword] = ctrl.Password;
                  oParams[k_strParamProxyServer] = ctrl.ProxyServer;
                  oParams[k_strParamProxyPort] = ctrl.ProxyPort;
                  oParams[k_strParamProxyUserName] = ctrl.ProxyUserName;
                  oParams[k_strParamProxyPassword] = ctrl.ProxyPassword;
                  if (ctrl.RememberPassword)
                    oParams[PasswordRememberedParameterKey] = k_strParamPassword;
                  else
                    oParams.Remove(PasswordRememberedParameterKey);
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
                    // Unlike the WMS setter, this one does not create the control, so without it
                    // the table is ignored. When the control exists, FeatureServer and all four
                    // proxy keys must hold non-null values.
                    WmtsConnectionControl ctrl = (WmtsConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        ctrl.ServerName = value[k_strParamFeatureServer].ToString();

                        ctrl.ProxyServer = value[k_strParamProxyServer].ToString();
                        ctrl.ProxyPort = value[k_strParamProxyPort].ToString();
                        ctrl.ProxyUserName = value[k_strParamProxyUserName].ToString();
                        ctrl.ProxyPassword = value[k_strParamProxyPassword].ToString();
                    }
                }
                GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

            }
            catch{throw;}
            
            }
        }
        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            WmtsConnectionControl ctrl = (WmtsConnectionControl)_pControl;
            if (null != ctrl)
              ctrl.SetPlugin(this);
        }
        #endregion Properties
    }//WMTSConnectionPlugin

}
