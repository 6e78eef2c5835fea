namespace Autodesk.Map.IM.Display.GUI
{
    using System.Windows.Controls;

    /// <summary>
    /// A repository node that fills its children only when its tree item is first expanded.
    /// </summary>
    public interface ILazyLoadNode
    {
        bool IsLoaded { get; }

        void OnFirstLoaded(TreeViewItem item);
    }
}
