using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Autodesk.Map.IM.Forms.WpfControls;
using System.Windows.Threading;

namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// It represents the 2rd view of available layer tree view. If layers are grouped by its map, layers with same map will be grouped under one node.
    /// If layers are grouped by alphabet, layers will be ordered in alphabetical order at top node.[Available Layers Tree]
    /// </summary>
    public class AlphabeticalOrderTreeView : DisplayModelTreeView, IDropOperation
    {
        /// <summary>
        /// Protected constructor to create instance.
        /// </summary>
        public AlphabeticalOrderTreeView()
            : base()
        {
        }

        /// <summary>
        /// Create my view with name alphebetic.
        /// </summary>
        protected override void UpdateView()
        {
            // Rebuilds the view each time so that nodes are ordered alphabetically instead of
            // grouped by map.
            myView = new AlphabeticView(this.Data);
        }

        bool timerStarted = false;
        /// <summary>
        /// This function is called when item gets entered to particular sections.
        /// </summary>
        /// <param name="data">The data being dragged and passed to sections.</param>
        /// <param name="e">DragEvenArgs.</param>
        public void DragEnterOrOver(object data, DragEventArgs e)
        {
            mousePosition = e.GetPosition(this);
            currentItem = UIHelper.FindVisualAncestorByType<TreeViewItem>(e.OriginalSource as DependencyObject);

            // Callers pass a List<object>; any other data makes items null and the indexing below
            // throws.
            List<object> items = data as List<object>;
            // handle auto-scrolling.
            if (mousePosition.Y <= 30 || mousePosition.Y >= (this.ActualHeight - 20) && currentItem != null)
            {
                if (!timerStarted)
                {
                    // Auto-scroll runs while the cursor is within 30 units of the top, or within
                    // 20 units of the bottom over an item; the && binds only to the bottom test.
                    timer.Start();
                    timerStarted = true;
                }
            }
            else
            {
                if (timerStarted)
                {
                    timer.Stop();
                    timerStarted = false;
                }
            }

            // if not dropping on any tree view item.
            if (currentItem == null)
            {
                // if the data contains layer(s). In this view, layers are ALWAYS added to some map. so in this case, do not allow dropping the item.
                if (items[0] is LayerNodeData)
                {
                    e.Effects = DragDropEffects.None;
                }
                return;
            }

            // Clears the selection before the drop checks; the hovered item is marked again
            // through INodeSelected and unmarked in LeaveDropTarget and OnDropDone.
            this.Data.ClearSelection();

            // A drop on a layer targets that layer's map, so both cases resolve to a map node.
            MapNodeData node = null;
            if (currentItem.DataContext is LayerNodeData)
            {
                node = (currentItem.DataContext as LayerNodeData).MapNode;
            }
            else
            {
                node = currentItem.DataContext as MapNodeData;
            }

            // A layer dragged onto its own map is refused, because moving it there would change
            // nothing.
            bool canDrop = CheckCanDropOn(items, node);
            if (!canDrop)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
        }
        /// <summary>
        /// Gets called when data is dropped.
        /// </summary>
        /// <param name="data">The data being dropped.</param>
        /// <param name="e">DragEvenArgs.</param>
        public void DropData(object data, DragEventArgs e)
        {
            // Honors the None effect set in DragEnterOrOver, so refused targets never reach the
            // add logic.
            if (e.Effects == DragDropEffects.None)
            {
                return;
            }

            List<object> items = data as List<object>;

            // add one item at a time if only one item is dropped. Showing busy cursor. 
            bool dragMultipleItems = items.Count > 1;
            // Add layers. When adding mutiple layers, we need to check if there is any layer with the same name in the map.
            bool addsingleFile = true;
            // -1 means no earlier answer yet; later layers in the same drop reuse the answer kept
            // here.
            int existgType = -1;
            MapNodeData mapNode = null;
            if (currentItem == null)
            {
                // This rule is used to prevent pure layer data being added to empty
                if (View.RootNodesData.Count == 0 && items[0] is InsertableLayerNode)
                {
                    // Layers must belong to a map, so a bare layer cannot start an empty model.
                    return;
                }
                if (View.RootNodesData.Count > 0)
                {
                    // Dropping on empty space adds to the last root map. With no roots, mapNode
                    // stays null, and only maps can be added.
                    mapNode = View.RootNodesData.Last<MapNodeData>() as MapNodeData; // drop at last item.
                }
            }
            // if the item is dropped not on a map node, then it is dropped on a layer, then the map the layer is in is actually the one that should be added to.
            else if (currentItem.DataContext is MapNodeData)
            {
                mapNode = currentItem.DataContext as MapNodeData;
            }
            else // if dropped on layer.
            {
                mapNode = (currentItem.DataContext as LayerNodeData).MapNode;
            }
            foreach (object dataObj in items)
            {
                if (dataObj is InsertableLayerNode) // if a layer
                {
                    Dialog.AddLayerToMap(dataObj as InsertableLayerNode, mapNode);
                }
                else if (dataObj is InsertableMapNode) // if a map
                {
                    Dialog.AddMapToTreeViewData(dataObj as InsertableMapNode);
                }
                else if (dataObj is LayerNodeData && currentItem != null)
                {
                    LayerNodeData layer = dataObj as LayerNodeData;
                    int result = Dialog.AddLayerToMap(layer, mapNode, addsingleFile, dragMultipleItems, existgType, true);
                    // Bit 16 of the result tells that a name clash was met. The result is kept, so
                    // later layers get the same answer instead of a new prompt. For example, 16 |
                    // 2 = 18 is passed on as existgType.
                    if ((result & 16) == 16)
                    {
                        addsingleFile = false;
                        existgType = result;
                    }
                }
            }
            // Asks WPF to query the commands again so buttons reflect the changed model.
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// This function is called when an item gets left from particular sections.
        /// </summary>
        /// <param name="data">The data being dragged and passed to sections.</param>
        /// <param name="e">DragEvenArgs.</param>
        public void LeaveDropTarget(object data, DragEventArgs e)
        {
            if (currentItem != null)
            {
                if (currentItem.DataContext is INodeSelected)
                {
                    (currentItem.DataContext as INodeSelected).IsSelectedState = false;
                }
            }
        }

        /// <summary>
        /// This function is called when data will be dropped to this tree view. This function is to set if the source can be dropped.
        /// In alphabetica order treeview, only layer data source which is not duplicate can be dropped.
        /// </summary>
        /// <param name="source">The tree view  getting dragged items.</param>
        /// <returns>True or false</returns>
        public bool IsDropAllowed(UIElement source)
        {
            // Accepts drops from the repository tree, the recent-items tree, or itself for moving
            // layers between maps.
            return (source is DisplayModelRepositoryTreeView || source is RecentUsedTreeView || ReferenceEquals(this, source));
        }

        /// <summary>
        /// Implement this function to perform additional operation
        /// </summary>
        public void OnDropDone()
        {
            // Stops auto-scrolling when the drop ends, even if the cursor never left the edge
            // zone.
            timer.Stop();
            if (currentItem != null)
            {
                if (currentItem.DataContext is INodeSelected)
                {
                    (currentItem.DataContext as INodeSelected).IsSelectedState = false;
                }
            }
        }

        /// <summary>
        /// Check whether dragged items can be dropped in this treeview.
        /// </summary>
        /// <param name="items">The items being dragged.</param>
        /// <param name="mapNode">The item under mouse.</param>
        /// <returns>Can drop or not</returns>
        private bool CheckCanDropOn(List<object> items, MapNodeData mapNode)
        {
            foreach (object dataObj in items)
            {
                if (dataObj is LayerNodeData)
                {
                    if (ReferenceEquals((dataObj as LayerNodeData).MapNode, mapNode))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private EnhancedDisplayModelPropertiesDialog dialog;
        private EnhancedDisplayModelPropertiesDialog Dialog
        {
            get
            {
                if (dialog == null)
                {
                    // The dialog is looked up lazily and cached. It stays null if the window is
                    // not an EnhancedDisplayModelPropertiesDialog, and DropData then throws.
                    dialog = UIHelper.FindVisualAncestorByType<Window>(this) as EnhancedDisplayModelPropertiesDialog;
                }
                return dialog;
            }
        }
    }
}
