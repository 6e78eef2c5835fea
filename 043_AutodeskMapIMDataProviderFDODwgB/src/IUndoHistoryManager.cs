using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Data.Provider.FDO.DwgBoundFeatureSourceCache //CNBR-251244
{
    /// <summary>
    /// There are times when we don't want to record undo information.  
    /// 
    /// A DWG with no feature source information will not hit the feature source commit hooks, so we will not be recording undo.
    /// This is the normal undo-recording scenario, and not the undo-suppression scenario.
    /// 
    /// There are times when we will record undo without a feature source database to record
    /// into, and so we will will crash out.  Some scenario (such as buffer) have feature archoring, which copies the archoring, then applies the
    /// post-operation state to that copy.  The pre-operation state is never commited, so no undo recording would happen.  A CAD application would
    /// record the pre-operation state on operation to capture the op as a single undoable unit of work.
    /// 
    /// To solve the undo-suppression without a DWG "failing" the feature source logic needs to realize it is on a DWG without feature source
    /// information and fail gracefully by ignoring undo.  To solve the undo recording scenario, we need to record only once in a given operations,
    /// but perform the record at the earliest possible point.
    /// 
    /// </summary>
    /// <remarks>This infrastructure must go into ADT, rather than AdtProvider, because of the byref/byval control of freedom between modules.  By
    /// putting it in ADT, we allow the SpacialInitator to see and mutate the class, and the provider can queue commit request in the class for a given
    /// operation.
    /// 
    /// Similarly, since the tear-down needs unmanaged code, the history manager tear down needs to call out to another ADT .NET module that is willing
    /// to call into managed code. 
    /// 
    /// This is the second tear-down method to be implemented.  (Originally there was an undo discard option.)
    /// </remarks>
    public interface IUndoHistoryManager
    {
        /// <summary>
        /// Controller for the feature source undo history recording
        /// </summary>
        /// <param name="undoRecording">If the controller refuses recording, it will clear the history and exit undo mode.</param>
        void Record(MgResourceIdentifier fsId, bool undoRecording);
    }
}
