// Stand-in for the CAD host's task dialog icons.
namespace Autodesk.Windows
{
    public enum TaskDialogIcon
    {
        Information,
        Warning,
        Error,
        TaskDialogIconInformation = Information,
        TaskDialogIconWarning = Warning,
    }
}
