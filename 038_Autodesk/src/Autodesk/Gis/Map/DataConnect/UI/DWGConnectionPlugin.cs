/*
 * Adapts a connection dialog control to the BaseDataConnectPlugin contract for the
 * Autodesk.DWG.1.0 provider, where the connection is a single file. PluginControl creates the
 * control on first read and stores it in _pControl. ConnectionName and SourceFileName forward to
 * that control; until it exists they return an empty string and ignore writes.
 * ConnectionParameters builds its table from SourceFileName, so the file chosen in the control
 * becomes the "File" entry, next to a fixed "ReadOnly" entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class DWGConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Null until PluginControl is first read; the other accessors check it and never create
        /// it.
        /// </summary>
        protected Control _pControl;

        protected static string k_strDefaultConnPreName = "DWG";

        #region Constructors
        public DWGConnectionPlugin()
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
                    _pControl = new DWGConnectionControl();

                return _pControl;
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

                    // Reads through SourceFileName, so with no control yet the "File" entry holds
                    // an empty string instead of being missing.
                    string strFile = SourceFileName;
                    oParams["File"] = strFile;
                    // Stored as the string "false", not a bool. No control setting changes it, so
                    // every table from this plugin carries the same value.
                    oParams["ReadOnly"] = "false";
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
                    // Casting a null field gives null, so before PluginControl has run this
                    // returns string.Empty.
                    DWGConnectionControl ctrl = (DWGConnectionControl)_pControl;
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
                    DWGConnectionControl ctrl = (DWGConnectionControl)_pControl;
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
              return "Autodesk.DWG.1.0";
            }
        }

        /// <summary>
        /// Hands the control a back reference to this plugin; does nothing while the control has
        /// not been created.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            DWGConnectionControl ctrl = (DWGConnectionControl)_pControl;
            if (null != ctrl)
              ctrl.SetPlugin(this);
        }

        /// <summary>
        /// Pass-through to the control's file name. The setter does not create the control, so a
        /// value set before PluginControl is read is dropped, and the getter then returns an empty
        /// string.
        /// </summary>
        public string SourceFileName
        {
            get
            {
                try
                {
                    DWGConnectionControl ctrl = (DWGConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        string strRet = ctrl.SourceFileName;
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
                    DWGConnectionControl ctrl = (DWGConnectionControl)_pControl;
                    if (ctrl != null)
                    {
                        ctrl.SourceFileName = value;
                    }
                    GC.KeepAlive(this);
                }
                catch{throw;}
            }
        }


        #endregion Properties
    }//DWGConnectionPlugin

}
