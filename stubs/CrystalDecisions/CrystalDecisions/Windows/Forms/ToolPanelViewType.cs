// Stand-in for the report viewer's kinds of side panel: only None is set.
namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType
    {
        None
    }
}
