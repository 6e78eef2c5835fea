/*
 * A data-connect plugin that keeps no connection values of its own: every value is read from and
 * written to the AgolConnectionControl that PluginControl creates on first access. Until
 * PluginControl has been read, the control is null, so the getters return empty strings, and the
 * setters and PluginNoteStateChanged do nothing. ConnectionParameters packs the four values into a
 * case-insensitive table under the key constants, and its setter copies them back onto the
 * control. PluginNoteStateChanged hands the plugin to the control, which refills its fields from
 * the plugin's feature source.
 */
using System;
using OSGeo.MapGuide;
using OSGeo.FDO.Connections;
using System.Windows.Forms;
using System.Collections;
using Autodesk.Gis.Map.UI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class AgolConnectionPlugin : BaseDataConnectPlugin
    {
        #region Protected Constants

        /// <summary>
        /// Prefix that the control passes to FeatureSourceHelper.GenerateUniqueName for new
        /// connections.
        /// </summary>
        protected static string k_strDefaultConnPreName = "ArcGISOnline";
        /// <summary>
        /// These key strings are shared by the ConnectionParameters getter and setter, and match
        /// the keys SetPlugin looks up in ConnectionProperties.
        /// </summary>
        protected static string k_strParamURL = "URL";
        protected static string k_strParamPortal = "PortalURL";
        protected static string k_strParamSRS = "SRS";
        protected static string k_strParamClientId = "ClientID";

        #endregion

        #region Protected Members

        protected Control _pControl;

        #endregion

        #region Constructor/Destructor

        public AgolConnectionPlugin()
        {
            try
            {
                // The control is not created here; PluginControl creates it on first read.
                _pControl = null;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get connction contral
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                if (_pControl == null)
                {
                    // Created once and then reused, so any field values set earlier survive later
                    // reads of PluginControl.
                    _pControl = new AgolConnectionControl();
                }
                return _pControl;
            }
        }

        /// <summary>
        /// The connection parameters
        /// </summary>
        public override IDictionary ConnectionParameters
        {
            get
            {
                // Built fresh on each read, so changing the returned table does not affect the
                // control. The case-insensitive comparer lets "url" find the "URL" entry.
                Hashtable hashParams = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
                hashParams[k_strParamURL] = this.Url;
                hashParams[k_strParamPortal] = this.PortalUrl;
                hashParams[k_strParamSRS] = this.SRS;
                hashParams[k_strParamClientId] = this.ClientId;

                return hashParams;
            }
            set
            {
                if (value != null)
                {
                    // Each of the four keys must map to a non-null value, since ToString is called
                    // on the looked-up entry before the control is checked.
                    string strURL = value[k_strParamURL].ToString();
                    // Values are still read when the control does not yet exist, and are then
                    // dropped.
                    AgolConnectionControl pControl = _pControl as AgolConnectionControl;
                    if (pControl != null)
                        pControl.Url = strURL;

                    string strPortal = value[k_strParamPortal].ToString();
                    pControl = _pControl as AgolConnectionControl;
                    if (pControl != null)
                        pControl.PortalUrl = strPortal;

                    string strSRS = value[k_strParamSRS].ToString();
                    pControl = _pControl as AgolConnectionControl;
                    if (pControl != null)
                        pControl.SRS = strSRS;

                    string strClientId = value[k_strParamClientId].ToString();
                    pControl = _pControl as AgolConnectionControl;
                    if (pControl != null)
                        pControl.ClientId = strClientId;
                }
            }
        }

        /// <summary>
        /// The name of feature source
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                // With no control yet, an empty name is returned instead of null.
                AgolConnectionControl pControl = _pControl as AgolConnectionControl;
                if (pControl != null)
                    return pControl.ConnectionName;

                return string.Empty;
            } 
            set
            {
                AgolConnectionControl pControl = _pControl as AgolConnectionControl;
                if (pControl != null)
                    pControl.ConnectionName = value;
            }
        }

        /// <summary>
        /// The default name prefix of feature source
        /// </summary>
        public override string DefaultConnectionNamePrefix
        {
            get { return k_strDefaultConnPreName; }
        }

        public override string ProviderName
        {
            get { return "Autodesk.ArcGISOnline.4.1"; }
        }

        #endregion  // Public Properties

        #region Public Functions

        /// <summary>
        /// The state of feature souce is changed
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // Only acts once PluginControl has created the control; before that the state change
            // is ignored.
            AgolConnectionControl connControl = _pControl as AgolConnectionControl;
            if (null != connControl)
            {
                connControl.SetPlugin(this);
            }
        }

        #endregion

        #region Connection Properties

        public string Url
        {
            get
            {
                // The value comes back trimmed, because the control's Url getter trims the text
                // box.
                AgolConnectionControl pControl = _pControl as AgolConnectionControl;
                if (pControl != null)
                    return pControl.Url;

                return string.Empty;
            }
            set
            {
                AgolConnectionControl pControl = _pControl as AgolConnectionControl;
                if (pControl != null)
                    pControl.Url = value;
            }
        }

        public string PortalUrl
        {
          get
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              return pControl.PortalUrl;

            return string.Empty;
          }
          set
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              pControl.PortalUrl = value;
          }
        }

        public string SRS
        {
          get
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              return pControl.SRS;

            return string.Empty;
          }
          set
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              pControl.SRS = value;
          }
        }

        public string ClientId
        {
          get
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              return pControl.ClientId;

            return string.Empty;
          }
          set
          {
            AgolConnectionControl pControl = _pControl as AgolConnectionControl;
            if (pControl != null)
              pControl.ClientId = value;
          }
        }
        #endregion

        /// <summary>
        /// Dispose un manges resorce and call base class to unregister
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The plugin holds no resources of its own to release, and base.Dispose sits in a
            // finally block so it always runs.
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
                base.Dispose(disposing);
            }
        }
    }
}
