// Stand-in for the CAD host's selection prompt result.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptSelectionResult
    {
        public PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }

        public SelectionSet Value { get; }
    }
}
