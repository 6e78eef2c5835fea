// Stand-in for the CAD host's prompt result codes.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        Cancel = -5002,
        None = 5000,
        Error = -5001,
        Keyword = -5005,
        OK = 5100,
        Modeless = 5027,
        Other = 5028
    }
}
