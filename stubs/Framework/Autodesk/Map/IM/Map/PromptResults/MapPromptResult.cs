// Stand-in for the framework's result of a map interface prompt.
namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptResult
    {
        public enum PromptStatus
        {
            Ok,
            Cancel,
            Error
        }

        public MapPromptResult(PromptStatus status)
        {
            Status = status;
        }

        public PromptStatus Status { get; }
    }
}
