using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Services;
using Autodesk.Map.IM.Forms;
using System;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.UndoRecordingPlugIn
{
    public class UndoRecordingPlugIn : DocumentPlugIn
    {
        // Summary:
        //     That method gets called when a plug-in is loaded. The derived class must implement it and use it to initialize the plug-in.
        public override void OnLoad(object sender, EventArgs e)
        {
            IUndoService undoService;
            // Substring match on the database type name, so any type whose name contains "SQLite"
            // qualifies; the comparison is case-sensitive. Recording is only enabled when an undo
            // service is also registered.
            if (((Connection)base.Document.Connection).Identifier.DatabaseType.Contains("SQLite") &&
                ServiceRegistry.Active.TryGetUndoService(out undoService))
            {
                // Nothing here turns recording off again, and OnUnload leaves it enabled.
                undoService.UndoRecordingEnabled.Value = true;
            }
        }

        // Summary:
        //     That method gets called before a plug-in gets unloaded. The derived class
        //     must implement it and use it to undo anything the plug-in has done.
        public override void OnUnload(object sender, EventArgs e)
        {
        }
    }
}
