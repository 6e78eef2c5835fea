// Stand-in for the framework's outcome of a map prompt. Outcomes of the host's prompts map to it by name, or by a cast:
// its first six members are the host's prompt outcomes in the host's order.
namespace Autodesk.Map.IM.Map.PromptResults
{
    public enum MapPromptStatus
    {
        OK,
        Success = OK,
        None,
        Cancel,
        Error,
        Keyword,
        Other,
        Failed,
        Aborted,
        NoPoint,
        Unknown,
        UnknownError,
        NativeArxDlllNotFound,
        InvalidParameterFailure,
        InvalidDocumentLockMode,
        ConnectionHandleNotValid,
        BlockedInErrorStatus,
        MapIsBlocked,
        NoActiveDocument,
        VectorDataOnlyAvailableForFeatureDataLinks
    }
}
