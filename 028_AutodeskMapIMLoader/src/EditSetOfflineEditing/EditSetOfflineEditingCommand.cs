using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Map.Platform.SyncService;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.GeoSpatialManager.MergeTool;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Loader.Properties;
using JetBrains.Annotations;
using AutoCad = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AutoCADDocument = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Loader.EditSetOfflineEditing
{
    /// <summary>
    /// The commands that switch the active drawing between the enterprise database (direct update mode) and a copy of
    /// its features in a database held by the drawing (edit set mode, offline when the enterprise is left), and that
    /// check the copy's changes in to the enterprise database.
    /// </summary>
    public static class EditSetOfflineEditingCommand
    {
        /// <summary>
        /// IMEDITSETMODE: the active drawing's features of the enterprise display model are copied into the database
        /// of the workspace's edit set drawing template, which the drawing then holds and shows.
        /// </summary>
        [CommandMethod(Constants.TBEDITSETMODECOMMAND)]
        public static void EditSetMode()
        {
            SwitchToEditSet(Constants.EDITSETMODEOFFLINEEDITINGINEDITSETMODEFLAG);
        }

        /// <summary>IMWORKOFFLINE: as <see cref="EditSetMode"/>, then the enterprise application is left.</summary>
        [CommandMethod(Constants.TBWORKOFFLINECOMMAND)]
        public static void WorkOffline()
        {
            if (SwitchToEditSet(Constants.EDITSETMODEOFFLINEEDITINGINOFFLINEMODEFLAG))
            {
                TopobaseLoader.MapDbDisconnect();
            }
        }

        /// <summary>
        /// IMDIRECTUPDATEMODE: the active drawing in edit set mode goes back to the enterprise database, unless its
        /// copy holds changes not checked in; the enterprise graphics are drawn again.
        /// </summary>
        [CommandMethod(Constants.TBDIRECTUPDATEMODECOMMAND)]
        public static void DirectUpdateMode()
        {
            SwitchToDirectUpdate();
        }

        /// <summary>IMWORKONLINE: the enterprise application is connected again, then as <see cref="DirectUpdateMode"/>.</summary>
        [CommandMethod(Constants.TBWORKONLINECOMMAND)]
        public static void WorkOnline()
        {
            AutoCADDocument drawing = AutoCad.DocumentManager.MdiActiveDocument;
            if (!IsInEditSetOrOfflineMode(drawing))
            {
                return;
            }
            TopobaseLoader.MapDbConnectInternal(true);
            // The reconnection made the enterprise application the active one, its workspace maybe opened in a drawing
            // of its own; the offline drawing and its application become the active ones again.
            AutoCad.DocumentManager.MdiActiveDocument = drawing;
            TopobaseLoader.DocumentManager.GetApplication(drawing).Activate();
            SwitchToDirectUpdate();
        }

        /// <summary>IMCHECKIN: the changes of the active drawing's copy are written to the enterprise database.</summary>
        [CommandMethod(Constants.IMCHECKIN)]
        public static void CheckIn()
        {
            CheckIn(AutoCad.DocumentManager.MdiActiveDocument);
        }

        /// <summary>IMCHECKINALL: as <see cref="CheckIn"/>, for every open drawing in edit set or offline mode.</summary>
        [CommandMethod(Constants.IMCHECKINALL)]
        public static void CheckInAll()
        {
            AutoCADDocument active = AutoCad.DocumentManager.MdiActiveDocument;
            foreach (IDMDocument document in TopobaseLoader.DocumentManager.ManagedDocuments.Where(d => IsInEditSetOrOfflineMode(d.AutoCADDocument)).ToList())
            {
                AutoCad.DocumentManager.MdiActiveDocument = document.AutoCADDocument;
                CheckIn(document.AutoCADDocument);
            }
            AutoCad.DocumentManager.MdiActiveDocument = active;
        }

        /// <summary>IMMERGECHANGES: the merge tool merges the active drawing's changes through the merge client.</summary>
        [CommandMethod(Constants.IMMERGECHANGESCOMMAND)]
        public static void MergeChanges()
        {
            EnterpriseApplication enterprise = TopobaseLoader.DocumentManager.EnterpriseApplication as EnterpriseApplication;
            if (ReferenceEquals(null, enterprise) || !IsInEditSetOrOfflineMode(AutoCad.DocumentManager.MdiActiveDocument))
            {
                return;
            }
            using (var client = new IMMergeUIClientInterfaceImp(enterprise))
            {
                MergeToolDialog.ClientService = client;
                MergeToolDialog.ShowDialog();
            }
        }

        /// <summary>InternalIMRefreshEDB: the active drawing's copy is filled again from the enterprise database and drawn.</summary>
        [CommandMethod(Constants.INTERNALIMREFRESHEDB)]
        public static void RefreshEmbeddedDatabase()
        {
            AutoCADDocument drawing = AutoCad.DocumentManager.MdiActiveDocument;
            EnterpriseApplication enterprise = TopobaseLoader.DocumentManager.EnterpriseApplication as EnterpriseApplication;
            IDMDocument document = TopobaseLoader.DocumentManager.GetIDMDocument(drawing);
            if (ReferenceEquals(null, enterprise) || ReferenceEquals(null, document) || !IsInEditSetOrOfflineMode(drawing))
            {
                return;
            }
            using (var progress = new ProgressIndicator())
            {
                progress.Start(Resources.ProgressIndicatorSwitchingEditSetModeTitle, Resources.ProgressIndicatorSwitchingEditSetOrOfflineModeMessagePrepareCopyData, 0);
                int extracted;
                if (EditSetOfflineEditingHelper.Extract(enterprise.Documents.Active.Connection, document.Application.Documents.Active.Connection,
                        enterprise, null, drawing, out extracted, progress))
                {
                    EditSetOfflineEditingHelper.GenerateGraphicsForEditSetMode(null, drawing, progress);
                }
            }
        }

        /// <summary>Whether the drawing's own application is in edit set or offline mode.</summary>
        internal static bool IsInEditSetOrOfflineMode([CanBeNull] AutoCADDocument drawing)
        {
            return EditSetOfflineEditingHelper.GetEmbeddedApplicationState(Constants.EDITSETMODEOFFLINEEDITINGINEDITSETMODEFLAG, drawing)
                   || EditSetOfflineEditingHelper.GetEmbeddedApplicationState(Constants.EDITSETMODEOFFLINEEDITINGINOFFLINEMODEFLAG, drawing);
        }

        private static bool SwitchToEditSet(string modeFlag)
        {
            AutoCADDocument drawing = AutoCad.DocumentManager.MdiActiveDocument;
            EnterpriseApplication enterprise = TopobaseLoader.DocumentManager.EnterpriseApplication as EnterpriseApplication;
            if (ReferenceEquals(null, drawing) || ReferenceEquals(null, enterprise) || IsInEditSetOrOfflineMode(drawing))
            {
                return false;
            }
            if (!EditSetOfflineEditingHelper.IsConnected(enterprise) || EditSetOfflineEditingHelper.HasProjectMultipleIndustryModels(enterprise))
            {
                return false;
            }
            using (var progress = new ProgressIndicator())
            {
                IList<string> sqliteFiles;
                if (!EditSetOfflineEditingHelper.GetIndustrySqliteFiles(enterprise, progress, Resources.ProgressIndicatorSwitchingEditSetModeTitle, out sqliteFiles))
                {
                    return false;
                }
                TBConnection enterpriseConnection = enterprise.Documents.Active.Connection;
                using (TBConnection template = EditSetOfflineEditingHelper.GetTbConnectionForSqliteFile(sqliteFiles[0], enterprise))
                {
                    if (ReferenceEquals(null, template))
                    {
                        return false;
                    }
                    EditSetOfflineEditingHelper.UpdateStructureOfEmbeddedSqliteFile(template, enterprise);
                }
                IDisplayModel displayModel = EditSetOfflineEditingHelper.ImportDisplayModel(enterprise);

                // The drawing leaves the enterprise application for one of its own, on the copy.
                TopobaseLoader.DocumentManager.RemoveEnterpriseDocument(enterprise, drawing);
                TopobaseLoader.DocumentManager.AddDatabase(drawing, sqliteFiles[0], false, enterpriseConnection.DocumentName);
                IDMDocument document = TopobaseLoader.DocumentManager.GetIDMDocument(drawing);
                EditSetOfflineEditingHelper.SaveEnterpriseApplicationDataForBackgroundMode(enterprise, drawing);

                int extracted;
                if (!EditSetOfflineEditingHelper.Extract(enterpriseConnection, document.Application.Documents.Active.Connection, enterprise, null, drawing, out extracted, progress))
                {
                    EditSetOfflineEditingHelper.RestoreDirectUpdateModeSimple(drawing);
                    return false;
                }
                EditSetOfflineEditingHelper.SetEmbeddedApplicationState(modeFlag, true, drawing);
                EditSetOfflineEditingHelper.GenerateGraphicsForEditSetMode(displayModel, drawing, progress);
                EditSetOfflineEditingHelper.RegisterRefreshLayerEvents(document);
                EditSetOfflineEditingHelper.RegisterToGetNotifiedWhenDrawingCloses();
                return true;
            }
        }

        private static void SwitchToDirectUpdate()
        {
            AutoCADDocument drawing = AutoCad.DocumentManager.MdiActiveDocument;
            EnterpriseApplication enterprise = TopobaseLoader.DocumentManager.EnterpriseApplication as EnterpriseApplication;
            IDMDocument document = TopobaseLoader.DocumentManager.GetIDMDocument(drawing);
            if (ReferenceEquals(null, enterprise) || ReferenceEquals(null, document) || !IsInEditSetOrOfflineMode(drawing))
            {
                return;
            }
            int modified;
            string error;
            if (EditSetOfflineEditingHelper.OutstandingCheckIns(enterprise.Documents.Active.Connection, document.Application.Documents.Active.Connection, out modified, out error)
                || !string.IsNullOrEmpty(error))
            {
                EditSetOfflineEditingHelper.ShowTaskDialog(Resources.EditSetAndOfflineEditingDataIntegrityTitle, error ?? string.Format(Resources.OutstandingCheckIns, modified));
                return;
            }
            long jobId;
            System.Guid workspaceId;
            string workspaceName, documentName, displayModelResourceId;
            EditSetOfflineEditingHelper.RetrieveEnterpriseApplicationDataForBackgroundMode(enterprise, drawing,
                out jobId, out workspaceId, out workspaceName, out documentName, out displayModelResourceId);
            EditSetOfflineEditingHelper.SetJobIdOnEnterpriseApplication(enterprise, jobId);
            EditSetOfflineEditingHelper.DeregisterRefreshLayerEvents(document);
            EditSetOfflineEditingHelper.DeregisterFromDrawingCloseEvent();
            EditSetOfflineEditingHelper.RestoreDirectUpdateMode(drawing);
            using (var progress = new ProgressIndicator())
            {
                EditSetOfflineEditingHelper.GenerateGraphicsForDirectUpdateMode(enterprise, progress);
            }
        }

        private static void CheckIn([CanBeNull] AutoCADDocument drawing)
        {
            EnterpriseApplication enterprise = TopobaseLoader.DocumentManager.EnterpriseApplication as EnterpriseApplication;
            if (ReferenceEquals(null, enterprise) || !IsInEditSetOrOfflineMode(drawing))
            {
                return;
            }
            using (var client = new IMMergeUIClientInterfaceImp(enterprise))
            {
                MergeToolDialog.ClientService = client;
                if (!client.CanMergeTheCurrentChangeList(true))
                {
                    return;
                }
                using (SyncService syncService = client.GetSyncService())
                {
                    if (!ReferenceEquals(null, syncService))
                    {
                        EditSetOfflineEditingHelper.WriteMessage(string.Format(Resources.CheckedIn, syncService.Synchronize()));
                    }
                }
            }
        }
    }
}
