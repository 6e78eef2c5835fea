using System;
using System.Windows.Forms;
using System.ComponentModel;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.SpatialExportTool.Properties;

namespace Autodesk.Map.IM.SpatialExportTool
{
    /// <summary>
    /// <see cref="DocumentPlugIn"/> for plugin SpatialExportTool
    /// </summary>
    public class PlugIn : DocumentPlugIn
    {
        /// <summary>
        /// Settings key for this tool.
        /// </summary>
        public const string SETTINGS_THEMA = "Topobase.SpatialExportTool";
        private MainForm _theForm;
        /// <summary>
        /// define menuItem
        /// </summary>
        public Forms.MenuItem mnuiSpatialExport = new Forms.MenuItem();

        /// <summary>
        /// constructor
        /// </summary>
        public PlugIn()
        {
            // The command registration made in Loading is undone in Unloading, so both handlers
            // must stay paired.
            Load += Loading;
            Unload += Unloading;
        }

        public override bool IsPlugInAvailable
        {
            get 
            {
                // The plug-in is offered only on Oracle connections; the match is ordinal, so case
                // must be exact.
                return string.Equals("Oracle", Document.Connection.Identifier.DatabaseType, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// execute method, the entry point for the spatial export
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void Run(object sender, MenuItemClickEventArgs e)
        {
            //check if the plugin is called in admin preview 
            //if so show message to the user that the function are limited to this feature
            if (Document.IsAdminPreview)
            {
                // In admin preview the export does not start; only this message is shown.
                Application.MessageBox(Resources.NoRealFunctionForAdminPreview);
                return;
            }
            RunSpatialExport();    
                
        }

        /// <summary>
        /// Run the spatial export - the plug-in function to be called from outside
        /// </summary>
        /// <param name="args">args</param>
		public void RunSpatialExport(params object[] args)
		{
            //necessary priviledges - plus we can get the operation description too
            PrivilegeType[] priv = {PrivilegeType.PRIVILEGES_READ, PrivilegeType.PRIVILEGES_INSERT, PrivilegeType.PRIVILEGES_UPDATE, PrivilegeType.PRIVILEGES_DELETE};
            string operation;
            
            // All four privileges on TB_PERIMETER must pass before the dialog opens; on failure
            // the name of the missing operation fills the message.
            Table t = new DBTable(Document.Connection, "TB_PERIMETER");
            //if the check fails, we should get out of here
            if (!t.IsDatabaseOperationAllowed(priv, out operation))
            {
                MessageBox.Show(String.Format(Resources.spatialExportCouldNotStart, operation), Resources.spatialExport, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // If showing the form throws, it is closed and the field cleared before rethrowing, so
            // the next call builds a fresh form instead of reusing a broken one.
            try
            {
                // ShowDialog blocks until the form closes, and closing clears the field, so the
                // else branch runs only for a reentrant call while the dialog is still open.
                if (_theForm == null)
                {
                    _theForm = new MainForm(Document);
                    _theForm.Closing += OnClosing_MainForm;
                    _theForm.Refresh();
                    _theForm.ShowDialog();
                }
                else
                {
                    _theForm.WindowState = FormWindowState.Normal;
                    // Toggling TopMost brings the open form to the front without leaving it pinned
                    // above other windows.
                    _theForm.TopMost = true;
                    _theForm.Refresh();
                    _theForm.TopMost = false;
                }
            }
            catch (System.Exception)
            {
                if (_theForm != null)
                {
                    _theForm.Close();
                }
                _theForm = null;
                throw;
            }
		}

        private void OnClosing_MainForm(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field here lets the next call create a new form.
            _theForm = null;
        }

        /// <summary>
        /// InitMenus method, add menuitems to the menu and conect it to methods
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">menu event arguments</param>
        public override void OnInitMenus(object sender, MenusEventArgs e)
        {
            Forms.Menu mnuFeatureOperations = e.Menus.Item(DocumentContextMenuType.DocumentViewContextMenu);
            mnuFeatureOperations.MenuItems.Add(mnuiSpatialExport, Resources.spatialExport);
            // The click handler is attached each time menus are initialised; repeated calls would
            // add Run more than once.
            mnuiSpatialExport.Click += Run;
        }

        private void Loading(object sender, System.EventArgs e)
        {
            // A missing command registry is treated as a hard failure at load time.
            var cr = Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
            if (cr == null)
            {
                throw new InvalidOperationException("No CommandRegistry service found");
            }

            // The command is registered per document name, so each open document keeps its own
            // entry.
            cr.Register("TBSPATIALREPORTOPEN", Document.Name, RunSpatialExport);
        }

        private void Unloading(object sender, System.EventArgs e)
        {
            var cr = Document.Application.Services.GetService(typeof(ICommandRegistry)) as ICommandRegistry;
            if (cr == null)
            {
                throw new InvalidOperationException("No CommandRegistry service found");
            }

            cr.Unregister("TBSPATIALREPORTOPEN", Document.Name);
        }
    }
}
