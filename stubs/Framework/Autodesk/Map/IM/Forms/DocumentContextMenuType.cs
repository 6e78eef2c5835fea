// Stand-in for the framework's document menu kinds: the menu bar (DesktopLayout) and the document view's context menu.
namespace Autodesk.Map.IM.Forms
{
    public enum DocumentContextMenuType
    {
        DesktopLayout,
        DocumentViewContextMenu
    }
}
