// Stand-in for the CAD host's prompt outcome.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        None,
        Cancel,
        Error,
        Keyword,
        Other,
    }
}
