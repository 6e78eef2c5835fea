using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Autodesk.Map.IM.Forms.WpfControls;


namespace Autodesk.Map.IM.Display.GUI
{
    public class DrawOrderTreeView : DisplayModelTreeView, IDropOperation
    {        
        #region Field

        // timer is used to determine when and how to scroll the list

        private bool timerStarted = false;

        private DroppingAdorner droppingAdorner = null;
        private int insertionIndex;

        #endregion

        #region Constructors

        public DrawOrderTreeView()
        {
        }

        #endregion

        #region public override methods


        protected override void UpdateView()
        {
            myView = new DrawOrderView(Data);
        }
                
        #endregion

        #region IDropOperation Member

        public void DragEnterOrOver(object data, DragEventArgs e)
        {
            mousePosition = e.GetPosition(this);
            
            // get current tree item that is under mouse cursor
            currentItem = UIHelper.FindVisualAncestorByType<TreeViewItem>(e.OriginalSource as DependencyObject);

            // update the status of timer if necessary
            if (mousePosition.Y <= 30 //scroll up
                || (mousePosition.Y >= ActualHeight - 20 //scroll down
                    && currentItem != null)) // only start the timer when the cursor is over the tree view item)
            {
                if (!timerStarted)
                {
                    timer.Start();
                    timerStarted = true;
                }
            }
            else //within treeview
            {
                if (timerStarted)
                {
                    timer.Stop();
                    timerStarted = false;
                }
            }
            if (currentItem != null)
            {
                List<Object> dropItems = data as List<Object>;
               
                if (currentItem.DataContext is LayerNodeData)
                {
                    LayerNodeData nextNode = null;


                    ObservableCollection<INodeSelected> layers = (currentItem.DataContext as LayerNodeData).MapNode.ChildNodes;
                 
                    int dragLayerIndex = layers.IndexOf(currentItem.DataContext as INodeSelected);
                    // The index is relative to this map's child layers, not the whole layer list.
                    bool isUpperMost = dragLayerIndex == 0;
                    bool isLowerMost = dragLayerIndex == layers.Count -1;
                    bool isOnLower = isLowerMost && ( e.GetPosition(currentItem).Y > (currentItem.ActualHeight/2));

                    // The last layer has no follower, so the hovered node stands in as the next
                    // node.
                    if(dragLayerIndex!=layers.Count - 1)
                    {
                        nextNode = layers[dragLayerIndex + 1] as LayerNodeData;
                    }
                    else
                    {
                        nextNode = currentItem.DataContext as LayerNodeData;
                    }

                    // A drop is refused when a dragged layer belongs to another map or the hovered
                    // layer is itself selected.
                    if (!CheckCanDropOn(currentItem.DataContext as LayerNodeData, nextNode, dropItems))
                    {
                        e.Effects = DragDropEffects.None;
                        return;
                    }


                    e.Effects = DragDropEffects.Move;
                    if (isUpperMost)
                    {
                        insertionIndex = 0;
                        
                    }
                    else
                    {
                        insertionIndex = dragLayerIndex;            //get index in list
                        int offset = 0;
                        for (int i = 0; i < insertionIndex; i++)
                        {
                            if (layers[i].IsSelectedState)
                                offset++;
                        }

                        // Selected layers above the hovered one are removed before reinsertion, so
                        // each one shifts the target up by one. Example: hovering index 4 with two
                        // selected layers above it gives an insertion index of 2.
                        insertionIndex = insertionIndex - offset;

                        // Only the last layer in a map can take a drop below it; the lower half of
                        // that item moves the insertion point past it.
                        if (isOnLower)       // calculated the ActualHeight of TreeViewItem
                            insertionIndex ++;
                    }                    
                    UpdateDroppingAdorner(isOnLower);
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        public void DropData(object data, DragEventArgs e)
        {
            RemoveDroppingAdorner();

            // Only a drop that DragEnterOrOver accepted as Move changes the order; the marker is
            // removed in every case.
            if (e.Effects == DragDropEffects.Move)
            {
                List<Object> dropItems = data as List<Object>;

                // All dragged layers leave the list before any is reinserted, so the map's first
                // remaining layer and the insertion index refer to the reduced list.
                foreach (object layer in dropItems)
                {
                    Data.Layers.Remove(layer as LayerNodeData);
                }

                int insertedCount = 0;
                foreach (object layer in dropItems)
                {
                    var pos = 0;
                    // Finds the first remaining layer of the dragged layer's map. First() throws
                    // when no layer of that map remains, so the null branch below is never
                    // reached.
                    var layerInDataSource = Data.Layers.Where(layerInMap => Object.ReferenceEquals(layerInMap.MapNode, (layer as LayerNodeData).MapNode)).First();

                    if (layerInDataSource != null)
                    {
                        // The insertion index is an offset from the map's first layer. Each
                        // dragged layer is inserted after the ones already inserted, so the drop
                        // list keeps its order.
                        pos = insertionIndex + Data.Layers.IndexOf(layerInDataSource) + insertedCount;
                    }
                    else
                    {
                        pos = Data.Layers.Count;
                    }

                    Data.Layers.Insert(pos, layer as LayerNodeData);
                    insertedCount++;
                    
                }                
            }
        }
                    
        public void LeaveDropTarget(object data, DragEventArgs e)
        {
            RemoveDroppingAdorner();
        }

        #endregion

        #region Public Methods

        public bool IsDropAllowed(UIElement source)
        {
            // Drags are accepted only when they start from this same view.
            return Object.ReferenceEquals(source, this);
        }


        #region anchor for mouse moving

        /// <summary>
        /// this method is called when the drag and drop operation has completed
        /// anything that should be reset need to be done here
        /// </summary>
        public void OnDropDone()
        {
            timer.Stop();
        }
        #endregion

        #endregion

        #region Private Methods

        // for Drag and Drop

        /// <summary>
        /// checks that all dragged layers belong to the map of the current node
        /// and that the current node is not itself selected
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="nextNode"></param>
        /// <param name="dropItems"></param>
        /// <returns></returns>
        private bool CheckCanDropOn(LayerNodeData currentNode, LayerNodeData nextNode, List<Object> dropItems)
        {
            var mapOfCurrentNode = (currentItem.DataContext as LayerNodeData).MapNode;

            foreach (Object o in dropItems)
            {
                LayerNodeData cell = o as LayerNodeData;
                if (!Object.ReferenceEquals(cell.MapNode, currentNode.MapNode))
                {
                    return false;
                }
                else
                {
                    if (currentNode.IsSelectedState )
                    {
                        return false;
                    }
                }


            }

            return true;
        }
        /// <summary>
        /// update the drop indicator
        /// for draworder, have to use the real time description to determine if the item should be inserted
        /// before the current item or after
        /// </summary>
        private void UpdateDroppingAdorner(bool drawOnBottom)
        {
            // The marker is created once per drag, on the hovered item's content presenter, and is
            // reused until it is removed.
            if (droppingAdorner == null)
            {
                FrameworkElement adornedElement = UIHelper.FindVisualDescendantByType<ContentPresenter>(currentItem);
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(adornedElement);
                droppingAdorner = new DroppingAdorner(adornedElement, layer,true);
            }
            // The marker is drawn above the item unless the drop goes below the last layer.
            droppingAdorner.DrawOnTop = !drawOnBottom;
            droppingAdorner.InvalidateVisual();
        }

        private void RemoveDroppingAdorner()
        {
            if (droppingAdorner != null)
            {
                droppingAdorner.Detach();
                droppingAdorner = null;
            }
        }

        #endregion

        private INodeSelected GetFirstNodeInView()
        {
            DrawOrderView view = this.Data.View as DrawOrderView;
            // Roots are searched in view order, and a selected map comes before its own layers.
            foreach (MapNodeData node in view.RootNodesData)
            {
                if (node.IsSelectedState)
                    return node;

                foreach (INodeSelected child in node.ChildNodes)
                {
                    if (child.IsSelectedState)
                        return child;
                }
            }
            return null;
        }



        public void BringFistSelectedNodeToView()
        {
            INodeSelected selectNode = GetFirstNodeInView();

            // An empty selection returns null here, and item is not checked before use.
            TreeViewItem item = FindTreeViewItem(selectNode);

            item.BringIntoView();
        }
    }
}
