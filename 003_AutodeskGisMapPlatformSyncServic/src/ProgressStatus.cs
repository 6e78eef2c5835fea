using System;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    /// <summary>
    /// Enumerates the currents status of the current sync progress
    /// </summary>
    /// <remarks>This can be used to inquire the current step in the sync progress
    /// and to provide some real-time feedback to the user, or to allow the process
    /// to be cancelled by the user
    /// </remarks>
    [Flags]
    public enum ProgressStatus
    {
        /// <summary>
        /// Continue sets no bit, so HasFlag(Continue) is always true; test for Cancel instead.
        /// </summary>
        Continue = 0,
        Stopped = 1,
        Cancel = 2
    }
}
