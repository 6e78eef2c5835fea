/*
 * Connects the data-connect framework to a GeoPackage connection form. PluginControl creates a
 * GeoPackageConnectionControl on first read, and the source file name and connection name are kept
 * only in that control. Before the control exists, the getters return empty strings and the
 * setters drop their values. ConnectionParameters reads and writes a dictionary with a single File
 * entry that mirrors SourceFileName. PluginNoteStateChanged passes this plugin to the control.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using Autodesk.Gis.Map.DataConnect.Plugins;
using Autodesk.Gis.Map.DataConnect.UI;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Plugin object class for GeoPackage connection user interface.
    /// </summary>
    public class GeoPackageConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// This field stays null until PluginControl is first read. All other members check it
        /// before casting it to GeoPackageConnectionControl.
        /// </summary>
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GeoPackageConnectionPlugin()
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
                    this._pControl = new GeoPackageConnectionControl();
                }
                return this._pControl;
            }
        }

        /// <summary>
        /// Parameters
        /// </summary>
        public override IDictionary ConnectionParameters
        {
            get
            {
                // The dictionary is built new on each read, and its keys compare
                // case-insensitively.
                IDictionary dict = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

                // File is always added, even when the file name is empty, because no control
                // exists yet.
                string strSourceFileName = this.SourceFileName;
                // file
                dict["File"] = strSourceFileName;
                GC.KeepAlive(this);
                return dict;
            }
            set
            {
                if (value != null)
                {
                    // Only the File entry is read, and it must be present and non-null. Any other
                    // keys in the incoming dictionary are ignored.
                    string strSourceFileName = value["File"].ToString();
                    // If the control has not been created yet, the file name from the dictionary
                    // is not kept anywhere.
                    if (null != this._pControl)
                    {
                        ((GeoPackageConnectionControl)this._pControl).SourceFileName = strSourceFileName;
                    }
                    GC.KeepAlive(this);
                }
                GC.KeepAlive(this);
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
                    string strName = ((GeoPackageConnectionControl)this._pControl).ConnectionName;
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
                    ((GeoPackageConnectionControl)this._pControl).ConnectionName = value;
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
                // Returns the static prefix declared at the end of the class, which is shared by
                // all instances.
                return GeoPackageConnectionPlugin.k_strDefaultConnPreName;
            }
        }

        /// <summary>
        /// The provider name.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                // Returns a fixed provider identifier that does not depend on any instance state.
                return "Autodesk.GeoPackage.4.2";
            }
        }

        /// <summary>
        /// The notification from parent to pass the states.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // This only updates an existing control. A call made before PluginControl has been
            // read does nothing.
            if (null != this._pControl)
            {
                ((GeoPackageConnectionControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Provided to set/get the source file name.
        /// </summary>
        public string SourceFileName
        {
            set
            {
                // A value set before the control exists is dropped.
                if (null != this._pControl)
                {
                    ((GeoPackageConnectionControl)this._pControl).SourceFileName = value;
                }
                GC.KeepAlive(this);
            }
            get
            {
                // With no control, the getter returns an empty string, never null.
                if (null != this._pControl)
                {
                    string strFilename = ((GeoPackageConnectionControl)this._pControl).SourceFileName;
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
            // base.Dispose runs in a finally block so the base class cleans up even if the local
            // hook throws.
            if (disposing)
            {
                try
                {
                    this.DisposeManagedResources();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose (false);
            }
        }
        /// <summary>
        /// This shared static prefix backs DefaultConnectionNamePrefix.
        /// </summary>
        protected static string k_strDefaultConnPreName = "GeoPackage";
        private void DisposeManagedResources()
        {
        }
    }
}
