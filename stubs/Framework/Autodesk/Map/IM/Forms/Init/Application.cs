// Stand-in for the framework's main window (real start code): starts the application object, opens the workspace database and shows the plug-ins' menus and toolbar buttons and a command box.
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data.Provider;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;

namespace Autodesk.Map.IM.Forms.Init
{
    public class Application : Form
    {
        private readonly MenuStrip menuStrip = new MenuStrip();
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly TextBox commandBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Panel commandBar = new Panel { Dock = DockStyle.Top, Height = 24 };
        private readonly TreeView workspaceTree = new TreeView { Dock = DockStyle.Fill };
        private readonly StatusStrip statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        private Forms.Application application;

        public Application()
        {
            Text = ProductInfo.CurrentProductName;
            Width = 900;
            Height = 600;
            StartPosition = FormStartPosition.CenterScreen;
            commandBox.KeyDown += CommandBox_KeyDown;
            statusStrip.Items.Add(statusLabel);
            commandBar.Controls.Add(commandBox);
            commandBar.Controls.Add(new Label { Text = "Command:", Dock = DockStyle.Left, AutoSize = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
            Controls.Add(workspaceTree);
            Controls.Add(commandBar);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;
            ActiveControl = commandBox;
        }

        public void SetCultureInfo(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>Starts the application object (its plug-ins load) and opens the workspace database or Oracle schema of the settings.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            application = new Forms.Application();
            Document document = null;
            if (!string.IsNullOrEmpty(StartSettings.DatabaseFile))
            {
                // "Service=SERVICE;Username=USER" names an Oracle schema, anything else an SQLite file.
                ConnectionIdentifier identifier = StartSettings.DatabaseFile.Contains("=")
                    ? new Oracle { SafeConnectionString = StartSettings.DatabaseFile }
                    : (ConnectionIdentifier)new SQLite { FileName = StartSettings.ResolvePath(StartSettings.DatabaseFile) };
                string name = identifier.ShortConnectionString;
                if (!application.Connection.Documents.Contains(name))
                    application.Connection.Documents.Add(name, identifier);
                application.Documents.CheckIn(name);
                document = application.Documents.Open(name);
            }
            ShowDocument(document);
        }

        private void ShowDocument(Document document)
        {
            var fileMenu = new ToolStripMenuItem("&File");
            menuStrip.Items.Add(fileMenu);
            if (document == null)
            {
                statusLabel.Text = "No workspace database is set.";
            }
            else
            {
                TreeNode root = workspaceTree.Nodes.Add(document.Name + " (" + document.Connection.Identifier.DatabaseType + ")");
                using (IDbCommand command = document.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name";
                    using (IDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            root.Nodes.Add(reader.GetString(0));
                }
                root.Expand();
                foreach (MenuItem item in document.Menus.Item(DocumentContextMenuType.DesktopLayout).MenuItems)
                {
                    if (item.Name == NamedMenuItemType.File.ToString())
                        AddItems(fileMenu.DropDownItems, item.MenuItems);
                    else
                        menuStrip.Items.Add(ToToolStrip(item));
                }
                var contextMenu = new ContextMenuStrip();
                AddItems(contextMenu.Items, document.Menus.Item(DocumentContextMenuType.DocumentViewContextMenu).MenuItems);
                workspaceTree.ContextMenuStrip = contextMenu;
                foreach (ToolBarButton button in document.ToolBars.Item(DocumentToolbarType.Main).Buttons)
                {
                    ToolBarButton source = button;
                    toolStrip.Items.Add(new ToolStripButton(source.Text, null, (s, e) => source.PerformClick()) { ToolTipText = source.ImageName });
                }
                statusLabel.Text = document.PlugIns.Count + " document plug-ins and " + application.PlugIns.Count + " application plug-ins loaded.";
            }
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
        }

        private static void AddItems(ToolStripItemCollection target, MenuItemCollection items)
        {
            foreach (MenuItem item in items)
                target.Add(ToToolStrip(item));
        }

        private static ToolStripMenuItem ToToolStrip(MenuItem item)
        {
            var result = new ToolStripMenuItem(item.Text, null, (s, e) => item.PerformClick());
            AddItems(result.DropDownItems, item.MenuItems);
            return result;
        }

        /// <summary>Runs the typed command through the application's command registry.</summary>
        private void CommandBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || string.IsNullOrWhiteSpace(commandBox.Text)) return;
            e.SuppressKeyPress = true;
            string name = commandBox.Text.Trim();
            commandBox.Text = string.Empty;
            try
            {
                application.Services.GetService<ICommandRegistry>().Execute(name);
                statusLabel.Text = name + " done.";
            }
            catch (CommandRegistryException ex)
            {
                statusLabel.Text = ex.Message;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            application?.Dispose();
            application = null;
            base.OnFormClosed(e);
        }
    }
}
