namespace Autodesk.Map.IM.Display.GUI
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// A tree view that items can be dragged from (see DisplayModelDragDropHelper.IsDragSource).
    /// </summary>
    public interface IDragOperation
    {
        /// <summary>The items a drag started now would carry; empty when nothing may be dragged.</summary>
        List<object> GetDragItems();

        DragDropEffects RequiredEffects { get; }

        bool ShowDraggingAdorner { get; }

        /// <summary>The element the dragged item is shown in, where its preview starts.</summary>
        FrameworkElement GetItemContainer(object item);

        /// <summary>The data the preview of a dragged item shows.</summary>
        object GetAdornerData(object dragItem);
    }
}
