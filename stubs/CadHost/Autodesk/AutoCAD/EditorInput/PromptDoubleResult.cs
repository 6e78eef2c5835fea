// Stand-in for the CAD host's number prompt result.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value)
            : base(status, null)
        {
            Value = value;
        }

        public double Value { get; }
    }
}
