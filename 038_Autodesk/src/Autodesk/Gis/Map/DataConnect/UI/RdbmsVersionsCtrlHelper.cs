/*
 * Keeps a tree-style combo box of versions inside a parent control, reads the chosen node's text
 * and passes it on to a feature source, and can take the combo box away again while re-enabling
 * and showing the control it stood in for. While the drop-down is open, the palette set's auto
 * roll-up is switched off and the earlier value is kept in _bPrevAutoRollUp, then put back when it
 * closes; failures to change it are swallowed. Each opening of the drop-down also refreshes the
 * versions.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using Autodesk.Gis.Map.UI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    #region RdbmsVersionsCtrlHelper

    ///<summary>
    ///Controls an RDBMS versions treeview combobox control.
    ///</summary>
    public partial class RdbmsVersionsCtrlHelper
    {
        protected IDataConnectPlugin _plugin;
        protected Control _parentCtrl;
        protected ComboBoxTree _comboBoxTreeVersions;
        protected Control _ctrlToReplace;
        /// <summary>
        /// Starts true in the constructor and is only read and written through NeedsRefreshing
        /// here.
        /// </summary>
        protected bool _bNeedsRefreshing;
        /// <summary>
        /// Holds the palette set's AutoRollUp value from the moment the drop-down opened, so
        /// DropDownClosed can put that same value back.
        /// </summary>
        protected bool _bPrevAutoRollUp;

        public RdbmsVersionsCtrlHelper(Control parentCtrl)
        {
            _plugin = null;
            _parentCtrl = parentCtrl;
            _comboBoxTreeVersions = null;
            _ctrlToReplace = null;
            _bNeedsRefreshing = true;
        }

        public void RemoveVersionsControl()
        {
            if (_parentCtrl != null)
            {
                if (_comboBoxTreeVersions != null)
                {
                    // Unhooking DropDown before removal keeps the removed combo box from calling
                    // back into this helper.
                    _comboBoxTreeVersions.DropDown -= comboBoxTreeVersions_DropDown;
                    _parentCtrl.Controls.Remove(_comboBoxTreeVersions);
                    _comboBoxTreeVersions = null;

                    Control ctrlRet = _ctrlToReplace;
                    if (ctrlRet != null)
                    {
                        ctrlRet.Enabled = true;
                        _ctrlToReplace.Visible = true; // tooltip doesn't appear if Control is invsisible
                        // After this, a second call finds _comboBoxTreeVersions null and does
                        // nothing.
                        _ctrlToReplace = null;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through SelectedVersion, so the combo box must exist; when no node is selected the
        /// result is empty and the feature source keeps its current version.
        /// </summary>
        public void SetVersionOnFeatureSource()
        {
            string version = SelectedVersion;
            // Do not set to empty string.
            // if they deselect we should not clear the version string.
            if (!(String.IsNullOrEmpty(version)))
            {
                SetVersionOnFeatureSource(version);
            }
        }

        public IDataConnectPlugin Plugin
        {
            get
            {
                return _plugin;
            }
            set
            {
                _plugin = value;
            }
        }

        public Control VersionsControl
        {
            get
            {
                return _comboBoxTreeVersions;
            }
        }

        /// <summary>
        /// Get returns the selected node's own text, or String.Empty when no node is selected; set
        /// writes the combo box text instead of picking a node. Both need _comboBoxTreeVersions to
        /// be non-null.
        /// </summary>
        public String SelectedVersion
        {
            get
            {
                TreeNode node = _comboBoxTreeVersions.SelectedNode;
                if (node != null)
                {
                    String recRetVal = node.Text;
                    GC.KeepAlive(this);
                    return recRetVal;
                }
                GC.KeepAlive(this);
                return String.Empty;
            }
            set
            {
                _comboBoxTreeVersions.Text = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Returns the combo box's text rather than a node's text, which is what the
        /// SelectedVersion setter writes.
        /// </summary>
        public String SelectedVersionFullPath
        {
            get
            {
                string nodeFullPath = _comboBoxTreeVersions.Text;
                GC.KeepAlive(this);
                return nodeFullPath;
            }
        }

        public bool NeedsRefreshing
        {
            get
            {
                return _bNeedsRefreshing;
            }
            set
            {
                _bNeedsRefreshing = value;
            }
        }

        protected void comboBoxTreeVersions_TextChanged(object sender, EventArgs e)
        {
        }

        protected void comboBoxTreeVersions_DropDown(object sender, EventArgs e)
        {
            // Saved before the change so closing restores whatever was set before, rather than
            // forcing roll-up on; DataConnectExtApp.PaletteSet must be non-null here.
            _bPrevAutoRollUp = DataConnectExtApp.PaletteSet.AutoRollUp;
            try
            {
                DataConnectExtApp.PaletteSet.AutoRollUp = false;
            }
            catch (InvalidOperationException)
            {
                // Can get InvalidOperationException. Don't write to log.
            }
            // Runs on every drop-down, after roll-up is off, so the list is rebuilt each time it
            // opens.
            RefreshVersions();
        }

        protected void comboBoxTreeVersions_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                DataConnectExtApp.PaletteSet.AutoRollUp = _bPrevAutoRollUp;
            }
            catch (InvalidOperationException)
            {
                // Can get InvalidOperationException. Don't write to log.
                // This palette could be used by multiple users. Only one person can change AutoRollUp
                // at a time. Don't display an exception, just don't set it.
            }
            GC.KeepAlive(this);
        }
    }

    #endregion RdbmsVersionsCtrlHelper
}
