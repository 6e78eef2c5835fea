namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Forms.WpfControls;
    using GUIResources = Autodesk.Map.IM.Display.GUI.Properties.Resources;

    /// <summary>
    /// Base of the dialog's map and layer trees: shows the maps of its view (see UpdateView) over the
    /// shared tree data, selects nodes on click (Ctrl toggles, Shift selects a range), renames a node
    /// in place, scrolls while a drag rests near its edges, and offers the selected layers to drag.
    /// </summary>
    public abstract class DisplayModelTreeView : TreeView, IDragOperation
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            "Data", typeof(DisplayModelTreeViewData), typeof(DisplayModelTreeView),
            new PropertyMetadata(null, OnDataChanged));

        protected DataView myView;
        protected Point mousePosition;
        protected TreeViewItem currentItem;
        protected readonly DispatcherTimer timer;

        private INodeSelected lastSelected;
        private Popup editPopup;

        protected DisplayModelTreeView()
        {
            this.timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            this.timer.Tick += this.ScrollOnTimer;
            // Subscribed before the drag helper (set in XAML), so a click selects before the helper
            // asks for the items to drag.
            this.PreviewMouseLeftButtonDown += this.SelectOnClick;
        }

        public DisplayModelTreeViewData Data
        {
            get { return (DisplayModelTreeViewData)this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }

        public DataView View
        {
            get { return this.myView; }
        }

        /// <summary>Loads the display model into the shared tree data.</summary>
        public IDisplayModel ModelData
        {
            get { return this.Data.DisplayModel; }
            set { this.Data.DisplayModel = value; }
        }

        public bool IsInEditableState
        {
            get { return this.editPopup != null; }
        }

        public DragDropEffects RequiredEffects
        {
            get { return DragDropEffects.Move; }
        }

        public bool ShowDraggingAdorner
        {
            get { return true; }
        }

        /// <summary>Creates myView, the view of Data this tree shows.</summary>
        protected abstract void UpdateView();

        /// <summary>Only selected layers are dragged; maps stay where they are.</summary>
        public List<object> GetDragItems()
        {
            return this.Data == null ? new List<object>() : this.Data.SelectedNodes.OfType<LayerNodeData>().Cast<object>().ToList();
        }

        public FrameworkElement GetItemContainer(object item)
        {
            return this.FindTreeViewItem(item as INodeSelected);
        }

        public object GetAdornerData(object dragItem)
        {
            return dragItem;
        }

        /// <summary>The tree item that shows the node (a layer's map is expanded first), or null.</summary>
        public TreeViewItem FindTreeViewItem(INodeSelected node)
        {
            var layer = node as LayerNodeData;
            if (layer == null)
            {
                return this.ItemContainerGenerator.ContainerFromItem(node) as TreeViewItem;
            }

            var mapItem = this.ItemContainerGenerator.ContainerFromItem(layer.MapNode) as TreeViewItem;
            if (mapItem == null)
            {
                return null;
            }

            mapItem.IsExpanded = true;
            mapItem.UpdateLayout();
            return mapItem.ItemContainerGenerator.ContainerFromItem(node) as TreeViewItem;
        }

        /// <summary>Opens a text box over the node's name; Enter or leaving it renames the node, Escape keeps the name.</summary>
        public void ChangeNodeEditable(INodeSelected node)
        {
            TreeViewItem item = this.FindTreeViewItem(node);
            if (item == null)
            {
                return;
            }

            item.BringIntoView();
            var nameBlock = UIHelper.FindVisualDescendantByType<TextBlock>(item);
            var box = new TextBox { Text = nameBlock.Text, MinWidth = nameBlock.ActualWidth + 20 };
            this.editPopup = new Popup { PlacementTarget = nameBlock, Placement = PlacementMode.Relative, Child = box, StaysOpen = false };
            bool done = false;
            Action<bool> finish = commit =>
            {
                if (done)
                {
                    return;
                }

                done = true;
                this.editPopup.IsOpen = false;
                this.editPopup = null;
                if (commit)
                {
                    this.Rename(node, box.Text);
                }
            };
            box.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter || e.Key == Key.Escape)
                {
                    finish(e.Key == Key.Enter);
                    e.Handled = true;
                }
            };
            box.LostKeyboardFocus += (sender, e) => finish(true);
            this.editPopup.IsOpen = true;
            box.Focus();
            box.SelectAll();
        }

        /// <summary>A blank or unchanged name is ignored; a name another map (or a layer of the same map) has is refused.</summary>
        private void Rename(INodeSelected node, string newName)
        {
            if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(newName.Trim()))
            {
                return;
            }

            var map = node as MapNodeData;
            var layer = node as LayerNodeData;
            if (map != null && map.MapName != newName)
            {
                if (this.Data.MapNameExists(newName))
                {
                    MessageBox.Show(GUIResources.DuplicateMapName, GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                this.Data.RenameMap(map, newName);
            }
            else if (layer != null && layer.LayerName != newName)
            {
                if (this.Data.LayerNameExists(layer, newName))
                {
                    MessageBox.Show(string.Format(GUIResources.DuplicateLayerName, layer.LayerName), GUIResources.DisplayModelTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                this.Data.RenameLayer(layer, newName);
            }
        }

        private static void OnDataChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var tree = (DisplayModelTreeView)obj;
            if (tree.myView != null)
            {
                tree.myView.Dispose();
            }

            tree.UpdateView();
            tree.ItemsSource = tree.myView.RootNodesData;
        }

        /// <summary>
        /// A click on a node selects it alone (a node already selected keeps the selection, so that it
        /// can be dragged), Ctrl+click toggles it, Shift+click selects from the last clicked node.
        /// </summary>
        private void SelectOnClick(object sender, MouseButtonEventArgs e)
        {
            var item = UIHelper.FindVisualAncestorByType<TreeViewItem>(e.OriginalSource as DependencyObject);
            var node = item == null ? null : item.DataContext as INodeSelected;
            if (node == null || this.myView == null)
            {
                return;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                this.myView.CtrlKeyDownSelect(node);
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && this.lastSelected != null)
            {
                this.myView.ShiftKeyDownSelect(this.lastSelected, node);
                return;
            }
            else if (!node.IsSelectedState)
            {
                this.Data.ClearSelection();
                node.IsSelectedState = true;
                this.Data.SelectedNodes.Add(node);
            }

            this.lastSelected = node;
        }

        private void ScrollOnTimer(object sender, EventArgs e)
        {
            var scrollViewer = UIHelper.FindVisualDescendantByType<ScrollViewer>(this);
            if (scrollViewer == null)
            {
                return;
            }

            if (this.mousePosition.Y <= 30)
            {
                scrollViewer.LineUp();
            }
            else
            {
                scrollViewer.LineDown();
            }
        }
    }
}
