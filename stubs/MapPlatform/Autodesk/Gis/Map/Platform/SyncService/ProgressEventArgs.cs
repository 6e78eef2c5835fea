// Stand-in for the sync service's progress report: the class being exchanged; a handler may stop the exchange.
namespace Autodesk.Gis.Map.Platform.SyncService
{
    public class ProgressEventArgs
    {
        public ProgressEventArgs(string currentClassName)
        {
            CurrentClassName = currentClassName;
        }

        public string CurrentClassName { get; }

        /// <summary>Set to <see cref="ProgressStatus.Stopped"/> to stop the exchange.</summary>
        public ProgressStatus Status { get; set; } = ProgressStatus.Continue;
    }
}
