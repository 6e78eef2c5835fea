// Stand-in for the CAD host's task dialog icons.
namespace Autodesk.Windows
{
    public enum TaskDialogIcon
    {
        None,
        Information,
        Warning,
        Error,
        TaskDialogIconInformation = Information,
        TaskDialogIconWarning = Warning,
    }
}
