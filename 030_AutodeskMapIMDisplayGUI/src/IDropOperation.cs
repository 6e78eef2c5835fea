namespace Autodesk.Map.IM.Display.GUI
{
    using System.Windows;

    /// <summary>
    /// A tree view that dragged items can be dropped on (see DisplayModelDragDropHelper.IsDropTarget).
    /// </summary>
    public interface IDropOperation
    {
        /// <summary>Whether items dragged from the source may be dropped here.</summary>
        bool IsDropAllowed(UIElement source);

        /// <summary>The pointer entered or moved over the view; sets e.Effects to None where no drop is possible.</summary>
        void DragEnterOrOver(object data, DragEventArgs e);

        void DropData(object data, DragEventArgs e);

        void LeaveDropTarget(object data, DragEventArgs e);

        /// <summary>The drag ended, dropped or not.</summary>
        void OnDropDone();
    }
}
