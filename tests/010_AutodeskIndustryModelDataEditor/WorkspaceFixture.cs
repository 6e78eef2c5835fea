using System;
using System.Data;
using System.IO;
using Autodesk.Map.IM.Data;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.Sys;
using Xunit;

namespace Tests.IndustryModelDataEditor
{
    /// <summary>Tests that start the framework share its static state (the active application), so they run one at a time.</summary>
    [CollectionDefinition("Framework start")]
    public class FrameworkStartCollection
    {
    }

    /// <summary>A document plug-in of the test assembly: registers ECHO, adds a File menu entry and a toolbar button.</summary>
    public class EchoPlugIn : DocumentPlugIn
    {
        public static object[] LastArgs;
        public static int Clicks;

        public override void OnLoad(object sender, EventArgs e)
        {
            Application.Services.GetService<Autodesk.Map.IM.CommandRegistry.API.ICommandRegistry>()
                .Register("ECHO", Document.Name, args => LastArgs = args);
            base.OnLoad(sender, e);
        }

        public override void OnInitMenus(object sender, MenusEventArgs e)
        {
            var item = new MenuItem();
            item.Click += (s, a) => Clicks++;
            e.Menus.Item(DocumentContextMenuType.DesktopLayout).MenuItems.Item(NamedMenuItemType.File).MenuItems.Add(item, "Echo");
        }

        public override void OnInitToolBars(object sender, ToolBarsEventArgs e)
        {
            var button = new ToolBarButton();
            button.Click += (s, a) => Clicks++;
            e.ToolBars.Item(DocumentToolbarType.Main).Buttons.Add(button, "echo.ico", "Echo");
        }

        public override void OnUnload(object sender, EventArgs e)
        {
            Application.Services.GetService<Autodesk.Map.IM.CommandRegistry.API.ICommandRegistry>().Unregister("ECHO", Document.Name);
            base.OnUnload(sender, e);
        }
    }

    internal static class Workspace
    {
        /// <summary>Makes an SQLite database file with one table.</summary>
        public static string CreateDatabase(string table)
        {
            string file = Path.Combine(Path.GetTempPath(), "ws" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE " + table + " (FID INTEGER PRIMARY KEY)";
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        /// <summary>Starts an application with the plug-ins of the given assemblies and opens the database as its document.</summary>
        public static Document Open(string file, params System.Reflection.Assembly[] plugInAssemblies)
        {
            var application = new Application(LocalSysConnectionManager.Instance.LocalSysConnection, plugInAssemblies);
            string name = Path.GetFileNameWithoutExtension(file);
            application.Connection.Documents.Add(name, new SQLite { FileName = file });
            application.Documents.CheckIn(name);
            return application.Documents.Open(name);
        }
    }
}
