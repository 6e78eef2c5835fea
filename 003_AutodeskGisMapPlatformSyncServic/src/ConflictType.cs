using System.Linq;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    /// <summary>
    /// Enumerates the list of conflicts that are returned from the 
    /// conflict analyzer.
    /// </summary>
    /// <remarks>
    /// 1. None - the feature has no conflicts
    /// 2. Modified - the local feature has changed since it was extracted
    /// 3. Deleted - the feature has been removed since extraction
    /// 4. Existing - the feature has been added since extraction
    /// 5. NotExtracted - the feature is beyond the envelope extraction region 
    /// </remarks>
    public enum ConflictType
    {
        /// <summary>
        /// Values are fixed explicitly so stored or exchanged codes stay the same; None is 0, the
        /// default of an unset field.
        /// </summary>
        None = 0,
        Modified = 1,
        Deleted = 2,
        Existing = 3,
        NotExtracted = 4
    }
}
