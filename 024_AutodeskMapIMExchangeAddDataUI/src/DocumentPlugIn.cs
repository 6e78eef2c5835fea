/*
 * Connects the Add Data feature to a document's lifecycle. On load it registers the GIS file, FDO
 * connection, DWG file, Topobase source and Topobase target plug-ins with the document's
 * PluginManager, builds MapCommands over them and subscribes to the connection's MetaTablesLoaded
 * event; on unload it undoes these steps. RegisterDocument records every plug-in it obtains in
 * loadedPlugIns, so UnRegisterDocument unregisters exactly that set. When meta tables load,
 * existing plug-ins are reset, or the whole registration is rebuilt if the manager holds none. A
 * File menu item routes clicks to MapCommands.AddDataCommand.
 */
using Autodesk.Map.IM.CommandRegistry.API.Util;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Represents a PlugIn object that connects an application document.
    /// </summary>
    public class DocumentPlugIn : Autodesk.Map.IM.Forms.DocumentPlugIn
    {
        /// <summary>
        /// Added to the File menu in OnInitMenus; its Click event is wired there too.
        /// </summary>
        public MenuItem miAddData = new MenuItem();
        private PluginManager pluginManager;
        /// <summary>
        /// Assigned only by RegisterDocument, so the click handler and UnRegisterDocument rely on
        /// OnLoad having run first.
        /// </summary>
        private MapCommands mapCommands;
        public override void OnInitComplete(object sender, System.EventArgs e)
        {
            base.OnInitComplete(sender, e);

            ApplicationInit.Initialize();
        }

        public override void OnLoad(object sender, System.EventArgs e)
        {
            base.OnLoad(sender, e);

            // register plugins
            this.RegisterDocument();

            // Subscribed after registration, so the handler only reacts to meta table loads that
            // follow OnLoad.
            this.Document.Connection.MetaTablesLoaded += new EventHandler(Connection_MetaTablesLoaded);
        }

        public override void OnUnload(object sender, System.EventArgs e)
        {
            base.OnUnload(sender, e);

            // unRegister all plugins
            this.UnRegisterDocument();

            // Removing with a new delegate instance still detaches the handler, because delegate
            // removal matches on target and method rather than on instance identity.
            this.Document.Connection.MetaTablesLoaded -= new EventHandler(Connection_MetaTablesLoaded);
        }

        public override void OnInitMenus(object sender, Autodesk.Map.IM.Forms.Events.MenusEventArgs e)
        {
            base.OnInitMenus(sender, e);

            // The menu item is added only when running as Desktop or Topobase_Client; any other
            // product returns before menus are touched.
            if (ProductInfo.CurrentlyRunning != Product.Desktop &&
                ProductInfo.CurrentlyRunning != Product.Topobase_Client)
            {
                return;
            }

            Autodesk.Map.IM.Forms.Menu apply_menu = e.Menus.Item(DocumentContextMenuType.DesktopLayout);
            Autodesk.Map.IM.Forms.MenuItem mitem = apply_menu.MenuItems.Item(NamedMenuItemType.File);

            MenuItem miImortData = mitem.MenuItems.Add(miAddData, Properties.Resources.MenuNameAddData);
            miAddData.Click += new MenuItemClickEventHandler(miAddData_Click);
        }

        void miAddData_Click(object sender, MenuItemClickEventArgs e)
        {
            // In admin preview a message box is shown instead of running the command.
            if (this.Document.IsAdminPreview)
            {
                this.Application.MessageBox(Properties.Resources.NoRealFunctionForAdminPreview);
            }
            else
            {
                // When SendTBCommand with "_MAPCONVERTTOMODEL" returns true, the handler returns;
                // only a false result reaches AddDataCommand.
                if (ApplicationExtension.SendTBCommand(this.Document.Application, true, "_MAPCONVERTTOMODEL"))
                {
                    return;
                }

                mapCommands.AddDataCommand();
            }
        }

        void Connection_MetaTablesLoaded(object sender, EventArgs e)
        {
            // Re-fetches the manager for this document so the counts below reflect its current
            // plug-ins.
            pluginManager = PluginManager.RegisterDocument(this.Document);
            ICollection<AddDataSourcePlugIn> loaded_sourceplugins = pluginManager.SourcePlugIns;
            ICollection<AddDataTargetPlugIn> loaded_Targetplugins = pluginManager.TargetPlugIns;

            // With no source and no target plug-ins left, a full unregister and register rebuilds
            // the plug-ins and map commands; the return skips the reset loops below.
            if ((loaded_sourceplugins.Count == 0) && (loaded_Targetplugins.Count == 0))
            {
                this.UnRegisterDocument();
                this.RegisterDocument();
                return;
            }

            foreach (AddDataSourcePlugIn sourceplugin in loaded_sourceplugins)
            {
                // Every source plug-in gets RemoveDataSources called with null before the targets
                // are rebuilt.
                sourceplugin.RemoveDataSources(null);
            }

            foreach (AddDataTargetPlugIn targetplugin in loaded_Targetplugins)
            {
                // The target is first set to null, so the old target is replaced in two steps
                // rather than swapped directly for the new one from CreateTarget.
                targetplugin.DataTarget = null;
                targetplugin.DataTarget = targetplugin.CreateTarget();
            }
        }

        #region AddData PlugIn Manager

        /// <summary>
        /// Holds the plug-ins obtained by RegisterDocument, which is the set UnRegisterDocument
        /// later unregisters.
        /// </summary>
        private ICollection<AddDataPlugIn> loadedPlugIns = new List<AddDataPlugIn>();

        private void RegisterDocument()
        {
            pluginManager = PluginManager.RegisterDocument(this.Document);

            GisFilePlugin gisFilePlugin = null;
            // Each plug-in type follows the same pattern: register it if the manager lacks it,
            // otherwise reuse the instance returned by FindRegistered, so the manager never
            // receives a second registration of a type.
            if (!pluginManager.IsRegistered(typeof(GisFilePlugin)))
            {
                gisFilePlugin =
                    (GisFilePlugin)pluginManager.Register(typeof(GisFilePlugin));
            }
            else
            {
                gisFilePlugin =
                    (GisFilePlugin)pluginManager.FindRegistered(typeof(GisFilePlugin));
            }

            FdoConnectionPlugin fdoConnectionPlugin = null;
            if (!pluginManager.IsRegistered(typeof(FdoConnectionPlugin)))
            {
                fdoConnectionPlugin =
                    (FdoConnectionPlugin)pluginManager.Register(typeof(FdoConnectionPlugin));
            }
            else
            {
                fdoConnectionPlugin =
                    (FdoConnectionPlugin)pluginManager.FindRegistered(typeof(FdoConnectionPlugin));
            }

            DwgFilePlugin dwgFilePlugin = null;
            if (!pluginManager.IsRegistered(typeof(DwgFilePlugin)))
            {
                dwgFilePlugin =
                    (DwgFilePlugin)pluginManager.Register(typeof(DwgFilePlugin));
            }
            else
            {
                dwgFilePlugin =
                    (DwgFilePlugin)pluginManager.FindRegistered(typeof(DwgFilePlugin));
            }

            TopobaseSourcePlugin topobaseSourcePlugin = null;
            if (!pluginManager.IsRegistered(typeof(TopobaseSourcePlugin)))
            {
                topobaseSourcePlugin =
                    (TopobaseSourcePlugin)pluginManager.Register(typeof(TopobaseSourcePlugin));
            }
            else
            {
                topobaseSourcePlugin =
                    (TopobaseSourcePlugin)pluginManager.FindRegistered(typeof(TopobaseSourcePlugin));
            }

            TopobaseTargetPlugin topobaseTargetPlugin = null;
            if (!pluginManager.IsRegistered(typeof(TopobaseTargetPlugin)))
            {
                topobaseTargetPlugin =
                    (TopobaseTargetPlugin)pluginManager.Register(typeof(TopobaseTargetPlugin));
            }
            else
            {
                topobaseTargetPlugin =
                    (TopobaseTargetPlugin)pluginManager.FindRegistered(typeof(TopobaseTargetPlugin));
            }

            // Only non-null results are tracked, so a null from Register or FindRegistered is
            // never added to the list.
            if (gisFilePlugin != null)
            {
                loadedPlugIns.Add(gisFilePlugin);
            }

            if (fdoConnectionPlugin != null)
            {
                loadedPlugIns.Add(fdoConnectionPlugin);
            }

            if (dwgFilePlugin != null)
            {
                loadedPlugIns.Add(dwgFilePlugin);
            }

            if (topobaseSourcePlugin != null)
            {
                loadedPlugIns.Add(topobaseSourcePlugin);
            }

            if (topobaseTargetPlugin != null)
            {
                loadedPlugIns.Add(topobaseTargetPlugin);
            }

            // MapCommands receives the Topobase target plug-in alongside the manager, and its
            // commands are registered right away.
            this.mapCommands = new MapCommands(this.Document, this.pluginManager, topobaseTargetPlugin);
            this.mapCommands.RegisterMapCommands();
        }

        private void UnRegisterDocument()
        {
            // unRegister all plugins
            foreach (AddDataPlugIn plugIn in loadedPlugIns)
            {
                pluginManager.Unregister(plugIn);
            }
            // Clearing the list lets a following RegisterDocument, such as the rebuild on meta
            // table load, start from an empty set.
            loadedPlugIns.Clear();

            // The document is dropped from the manager only when no source or target plug-ins
            // remain registered.
            if ((pluginManager.SourcePlugIns.Count == 0) && (pluginManager.TargetPlugIns.Count == 0))
            {
                PluginManager.UnregisterDocument(this.Document);
            }

            // Map commands are unregistered last, after the plug-ins.
            this.mapCommands.UnRegisterMapCommands();
        }

        #endregion
    }
}
