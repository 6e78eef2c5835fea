using System;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.Reports.SurfaceDefinition.Properties;

namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    /// <summary>
    /// The document plug-in of the polygon/line definition: its command and its File menu entry open
    /// the <see cref="SurfaceSelection"/> dialog for the document.
    /// </summary>
    public class DocumentPlugIn : Forms.DocumentPlugIn
    {
        /// <summary>The configured classes: NAME, F_CLASS_ID (a polygon or line string class) and POINT_F_CLASS_IDS (its point classes, ids separated by commas).</summary>
        public const string TB_SURFACE_CONFIG_TABLE = "TB_SURFACE_CONFIG";

        /// <summary>The vertex definitions: one row per vertex of a feature (FID_SURFACE), see <see cref="CommonSurfaceSelection.WriteVertices"/>.</summary>
        public const string TB_SURFACE_DEF_TABLE = "TB_SURFACE_DEF";

        public const string CommandName = "TBSURFACEDEFINITION";

        public override void OnLoad(object sender, EventArgs e)
        {
            Application.Services.GetService<ICommandRegistry>().Register(CommandName, Document.Name, ShowSurfaceSelection);
            base.OnLoad(sender, e);
        }

        public override void OnInitMenus(object sender, MenusEventArgs e)
        {
            var item = new Forms.MenuItem();
            item.Click += (s, a) => ShowSurfaceSelection();
            e.Menus.Item(DocumentContextMenuType.DesktopLayout).MenuItems.Item(NamedMenuItemType.File).MenuItems.Add(item, Resources.PolygonLineDefinition);
            base.OnInitMenus(sender, e);
        }

        public override void OnUnload(object sender, EventArgs e)
        {
            Application.Services.GetService<ICommandRegistry>().Unregister(CommandName, Document.Name);
            base.OnUnload(sender, e);
        }

        /// <summary>Shows the dialog beside the workspace; it closes itself when the workspace closes or the edit mode changes.</summary>
        private void ShowSurfaceSelection(params object[] args)
        {
            new SurfaceSelection(Document).Show();
        }
    }
}
