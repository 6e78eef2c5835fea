/*
 * Connects the data-connect framework to a file-geodatabase connection form. PluginControl creates
 * an FGDBConnectionControl on first read, and the connection name and source path are read from
 * and written to that control rather than stored here. Until PluginControl has been read, the
 * getters return empty strings and the setters do nothing. ConnectionParameters builds a fresh
 * dictionary from the source path each time it is read. PluginNoteStateChanged hands this plugin
 * back to the control so the control can read its state.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.Plugins;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Plugin object class for file geodatabase connection user interface.
    /// </summary>
    public class FGDBConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// This field stays null until PluginControl is first read. Every other member checks it
        /// before casting it to FGDBConnectionControl.
        /// </summary>
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FGDBConnectionPlugin()
        {
            // Initialize members.
            this._pControl = null;
        }

        /// <summary>
        /// PluginControl.
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                if (null == this._pControl)
                {
                    this._pControl = new FGDBConnectionControl();
                }
                return this._pControl;
            }
        }

        /// <summary>
        /// ConnectionParameters.
        /// </summary>
        public override IDictionary ConnectionParameters
        {
            get
            {
                // Keys compare case-insensitively under the current culture, so a lookup for
                // "file" finds the File entry.
                IDictionary pIDictionary = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

                string strFileName = this.SourcePathName;
                // When no control exists, SourcePathName returns an empty string rather than null,
                // so File is still added with an empty value. The null check drops the key only if
                // the control itself reports null.
                if (strFileName != null)
                {
                    pIDictionary["File"] = strFileName;
                }
                // GC.KeepAlive keeps this plugin reachable until the control has been read.
                GC.KeepAlive(this);

                return pIDictionary;
            }
        }

        /// <summary>
        /// A connection name.
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                if (null != this._pControl)
                {
                    string strName = ((FGDBConnectionControl)this._pControl).ConnectionName;
                    GC.KeepAlive(this);
                    return strName;
                }
                GC.KeepAlive(this);
                return string.Empty;
            }
            set
            {
                if (null != this._pControl)
                {
                    ((FGDBConnectionControl)this._pControl).ConnectionName = value;
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A connection default name prefix.
        /// </summary>
        public override string DefaultConnectionNamePrefix
        {
            get
            {
                // Returns the static prefix declared at the end of the class, which is the same
                // for every instance.
                return FGDBConnectionPlugin.k_strDefaultConnPreName;
            }
        }

        /// <summary>
        /// The provider name.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return "Autodesk.FGDB.4.2";
            }
        }

        /// <summary>
        /// The notification from parent to pass the states.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // This only notifies an existing control. It never creates the control, so a call made
            // before PluginControl has been read has no effect.
            if (null != this._pControl)
            {
                ((FGDBConnectionControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Provided to set/get the source path name.
        /// </summary>
        public string SourcePathName
        {
            // A value set before the control exists is discarded, not kept for later.
            set
            {
                if (null != this._pControl)
                {
                    ((FGDBConnectionControl)this._pControl).SourcePathName = value;
                }
                GC.KeepAlive(this);
            }
            get
            {
                if (null != this._pControl)
                {
                    string strFilename = ((FGDBConnectionControl)this._pControl).SourcePathName;
                    GC.KeepAlive(this);
                    return strFilename;
                }
                GC.KeepAlive(this);
                return string.Empty;
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in a finally block so the base class still cleans up if the local
            // cleanup throws.
            if (disposing)
            {
                try
                {
                    this.DisposeManagedResources();
                }
                finally
                {
                    base.Dispose (disposing);
                }
            }
            else
            {
                base.Dispose (false);
            }
        }
        /// <summary>
        /// This static field backs DefaultConnectionNamePrefix and is shared by all instances of
        /// this plugin.
        /// </summary>
        protected static string k_strDefaultConnPreName = "FGDB";
        private void DisposeManagedResources()
        {
        }
    }
}
