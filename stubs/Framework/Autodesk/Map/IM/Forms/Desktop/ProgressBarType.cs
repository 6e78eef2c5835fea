// Stand-in for the framework's progress display kinds.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public enum ProgressBarType
    {
        StatusOnly,
        LoopingMarque,
        CursorInformation
    }
}
