// Stand-in for the map platform's merge tool window: whether its controls take input, and the client service it merges through; on the console it lists the changed features and merges them all when the user agrees.
using Autodesk.Gis.Map.Platform.SyncService;
using Autodesk.Windows;

namespace Autodesk.Map.GeoSpatialManager.MergeTool
{
    public static class MergeToolDialog
    {
        public static bool EnableUI { get; set; }

        /// <summary>The industry model's side of the merge: the sync service and the feature display the merge works with.</summary>
        public static IMergeUIClientInterface ClientService { get; set; }

        /// <summary>
        /// Lists the features the client's sync service finds changed and, when the user answers Yes and the client
        /// accepts the change list, writes them to the source; the number written (0 when nothing was merged).
        /// </summary>
        public static int ShowDialog()
        {
            using (SyncService service = ClientService?.GetSyncService())
            {
                if (service == null)
                    return 0;
                var list = new System.Text.StringBuilder();
                ISyncFeatureReader reader = service.ModifiedFeatures;
                while (reader.ReadNext())
                    list.AppendLine(reader.ClassName + " " + reader.GetInt64("FID") + " " + reader.EditState + (reader.IsConflicted ? " (" + reader.Conflict + ")" : string.Empty));
                var dialog = new TaskDialog
                {
                    WindowTitle = "Merge",
                    MainInstruction = list.Length == 0 ? "No feature was changed." : "Merge the changed features?",
                    ContentText = list.ToString().TrimEnd(),
                    CommonButtons = list.Length == 0 ? TaskDialogCommonButtons.Ok : TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                };
                if (dialog.Show() != 6 || !ClientService.CanMergeTheCurrentChangeList(true))
                    return 0;
                return service.Synchronize();
            }
        }
    }
}
