namespace Autodesk.Gis.Map.Platform.SyncService
{
    /// <summary>
    /// Enumerates the list of possible merge actions for a given conflict.
    /// </summary>
    public enum MergeStateType
    {
        /// <summary>
        /// None is 0, the value an unset merge action holds by default.
        /// </summary>
        None = 0,
        Accept = 1,
        Discard = 2,
        Skip = 3,
        OverrideDiscard = 4,
        OverridePlaceHolder = 5
    }
}
