// Stand-in for the CAD host's prompt result: the outcome and the text answered.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }

        public string StringResult { get; }
    }
}
