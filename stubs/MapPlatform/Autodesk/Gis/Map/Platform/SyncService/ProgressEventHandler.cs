// Stand-in for the sync service's progress handler.
namespace Autodesk.Gis.Map.Platform.SyncService
{
    public delegate void ProgressEventHandler(ProgressEventArgs args);
}
