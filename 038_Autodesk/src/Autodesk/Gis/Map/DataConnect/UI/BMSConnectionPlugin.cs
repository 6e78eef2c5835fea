/*
 * Adapts a connection dialog control to the BaseDataConnectPlugin contract for the
 * Autodesk.BMS.4.2 provider. PluginControl creates the control on first read and keeps it in
 * _pControl. Until then, ConnectionName returns an empty string and ignores writes, so
 * PluginControl must be read first for the name to take effect. ConnectionParameters returns a
 * new, empty, case-insensitive table on every read and takes nothing from the control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class BMSConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read; the other accessors check it and never create
        /// it.
        /// </summary>
        protected Control _pControl;

        protected static string k_strDefaultConnPreName = "BMS";

        #region Constructors
        public BMSConnectionPlugin()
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
                // instance with whatever the user entered.
                if (null == _pControl)
                    _pControl = new BMSConnectionControl();

                return _pControl;
            }
        }

        public override IDictionary ConnectionParameters
        {
            get
            {
                try
                {
                    // Keys compare with CurrentCultureIgnoreCase, so "file" and "File" reach the
                    // same entry. The table is new on each read, and changes a caller makes to it
                    // do not reach the plugin.
                    Hashtable oParams = (new Hashtable(StringComparer.CurrentCultureIgnoreCase));
                    GC.KeepAlive(this); // Keep the plugin alive while exporting parameters to maintain a back pointer

                    return oParams;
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
                    // Casting a null field gives null rather than throwing, so before
                    // PluginControl has run this returns string.Empty.
                    BMSConnectionControl ctrl = (BMSConnectionControl)_pControl;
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
                    BMSConnectionControl ctrl = (BMSConnectionControl)_pControl;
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

        public override string ProviderName
        {
            get
            {
                return "Autodesk.BMS.4.2";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            BMSConnectionControl ctrl = (BMSConnectionControl)_pControl;
            if (null != ctrl)
              ctrl.SetPlugin(this);
        }

        #endregion Properties
    }//BMSConnectionPlugin

}
