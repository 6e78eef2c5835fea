/*
 * Lets WPF tree views act as drag sources and drop targets for one custom data format, and draws
 * adorners that follow the pointer during the drag. Setting the attached properties hooks mouse
 * and drag events on a tree view to handlers on one shared helper instance. A left press on a
 * TextBlock records the starting point, the scroll bar and the items to drag. The first move past
 * the system drag distance starts the drag, and the target tree's own callbacks decide whether a
 * drop is allowed and what it does. The window also listens during the drag, so the adorner keeps
 * following outside the tree views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM;
using Autodesk.Map.IM.Forms.WpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// Class which provides drag and drop functionality with specific formatted data.
    /// </summary>
    public class DisplayModelDragDropHelper
    {
        #region Fields
        /// <summary>
        /// The format's Name is the key used both when the DataObject is built at drag start and
        /// when targets read the payload back with GetData, so both sides must use this same name.
        /// </summary>
        private DataFormat dataFormat = DataFormats.GetDataFormat("DisplayModelXmlItem");
        private Window topWindow;
        private System.Windows.Controls.Primitives.ScrollBar scrollBar;
        private List<object> dragData = new List<object>();
        /// <summary>
        /// Set on each press over a TextBlock and read by every target handler to ask whether a
        /// drop from this source is allowed.
        /// </summary>
        private IDragOperation sourceTreeView;
        /// <summary>
        /// Holds the last drop target that raised a drag event, so OnDropDone can be called on it
        /// once DoDragDrop returns.
        /// </summary>
        private IDropOperation targetTreeView;
        /// <summary>
        /// Stored in window coordinates plus the vertical scroll offset, so scrolling the tree
        /// during a drag is not itself counted as pointer movement.
        /// </summary>
        private Point initialMousePosition;
        private FrameworkElement initialContainer;
        /// <summary>
        /// Because all tree views hook the handlers of this one instance, every source and target
        /// shares the fields above, and only one drag's state is held at a time.
        /// </summary>
        private static DisplayModelDragDropHelper instance;
        /// <summary>
        /// Keyed by the drag list itself when one count adorner stands for a large selection, or by
        /// each dragged item when every item gets its own adorner.
        /// </summary>
        private Dictionary<object, DraggingAdorner> draggingAdorners = 
            new Dictionary<object, DraggingAdorner>();
        #endregion Fields

        #region Attached Properties

        /// <summary>
        /// Register attached property IsDragSource for specific Treeview.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource",
                typeof(bool), typeof(DisplayModelDragDropHelper),
                new UIPropertyMetadata(false,
                    new PropertyChangedCallback(IsDragSourceChanged)));

        /// <summary>
        /// Get DependencyProperty IsDragSource object.
        /// </summary>
        /// <param name="obj">DependencyObject.</param>
        /// <returns>Get DependencyProperty IsDragSource object.</returns>
        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsDragSourceProperty);
        }

        /// <summary>
        /// Set DependencyProperty IsDragSource object.
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">BOOL valie</param>
        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// Register attached property IsDropTarget for specific Treeview.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget",
                typeof(bool), typeof(DisplayModelDragDropHelper), 
                new UIPropertyMetadata(false,
                    new PropertyChangedCallback(IsDropTargetChanged)));

        /// <summary>
        /// Get DependencyProperty IsDropTarget object.
        /// </summary>
        /// <param name="obj">DependencyObject.</param>
        /// <returns>Get DependencyProperty IsDropTarget object.</returns>
        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsDropTargetProperty);
        }

        /// <summary>
        /// Set DependencyProperty IsDropTarget object.
        /// </summary>
        /// <param name="obj">DependencyObject.</param>
        /// <param name="value">BOOL value.</param>
        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// Only TreeView targets are wired, and the property is ignored on any other element.
        /// Removal works because Instance always returns the same object, so each -= matches the
        /// delegate added earlier.
        /// </summary>
        private static void IsDragSourceChanged(DependencyObject obj, 
            DependencyPropertyChangedEventArgs e)
        {
            TreeView treeView = obj as TreeView;
            if (treeView != null)
            {
                if ((Boolean)e.NewValue == true)
                {

                    treeView.PreviewMouseLeftButtonDown += Instance.DragSource_PreviewMouseLeftButtonDown;
                    treeView.PreviewMouseLeftButtonUp += Instance.DragSource_PreviewMouseLeftButtonUp;
                    treeView.PreviewMouseMove += Instance.DragSource_PreviewMouseMove;
                }
                else
                {
                    treeView.PreviewMouseLeftButtonDown -= Instance.DragSource_PreviewMouseLeftButtonDown;
                    treeView.PreviewMouseLeftButtonUp -= Instance.DragSource_PreviewMouseLeftButtonUp;
                    treeView.PreviewMouseMove -= Instance.DragSource_PreviewMouseMove;
                }
            }
        }

        /// <summary>
        /// Besides hooking the tunnelling drag events, this turns AllowDrop on or off, because WPF
        /// raises no drag events on an element that does not allow drops.
        /// </summary>
        private static void IsDropTargetChanged(DependencyObject obj, 
            DependencyPropertyChangedEventArgs e)
        {
            TreeView treeView = obj as TreeView;
            if (treeView != null)
            {
                if ((Boolean)e.NewValue == true)
                {
                    treeView.AllowDrop = true;
                    treeView.PreviewDrop += Instance.DropTarget_PreviewDrop;
                    treeView.PreviewDragEnter += Instance.DropTarget_PreviewDragEnter;
                    treeView.PreviewDragOver += Instance.DropTarget_PreviewDragOver;
                    treeView.PreviewDragLeave += Instance.DropTarget_PreviewDragLeave;
                }
                else
                {
                    treeView.AllowDrop = false;
                    treeView.PreviewDrop -= Instance.DropTarget_PreviewDrop;
                    treeView.PreviewDragEnter -= Instance.DropTarget_PreviewDragEnter;
                    treeView.PreviewDragOver -= Instance.DropTarget_PreviewDragOver;
                    treeView.PreviewDragLeave -= Instance.DropTarget_PreviewDragLeave;
                }
            }
        }

        /// <summary>
        /// Created lazily on first use by either property-changed callback, with no locking.
        /// </summary>
        private static DisplayModelDragDropHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DisplayModelDragDropHelper();
                }
                return instance;
            }
        }
        #endregion Attached Properties

        #region Drag operations
        /// <summary>
        /// Only presses that land on a TextBlock, such as an item's text, prepare a drag, so
        /// presses on expanders or empty space leave the previous state as it is. The scroll bar is
        /// looked up in the tree's template first and then in the template of the nearest
        /// ScrollViewer ancestor. For example, a press at window Y=120 with the scroll bar at 40
        /// stores Y=160.
        /// </summary>
        private void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is TextBlock)
            {
                sourceTreeView = sender as IDragOperation;
                Visual sourceTextBlock = e.OriginalSource as Visual;

                topWindow = UIHelper.FindVisualAncestorByType<Window>(sourceTextBlock);
                scrollBar = (System.Windows.Controls.Primitives.ScrollBar)(sender as TreeView).Template.FindName("PART_VerticalScrollBar", sender as FrameworkElement);
                if (scrollBar == null)
                {
                    ScrollViewer scrollViewer = UIHelper.FindVisualAncestorByType<ScrollViewer>(sourceTextBlock);
                    scrollBar = (System.Windows.Controls.Primitives.ScrollBar)scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer);
                }
                initialContainer = UIHelper.FindVisualAncestorByType<TreeViewItem>(sourceTextBlock);
                initialMousePosition = e.GetPosition(topWindow);
                initialMousePosition.Y += scrollBar.Value;
                
                // The items are taken at press time, so the selection as it stands when the button
                // goes down is what gets dragged.
                dragData = sourceTreeView.GetDragItems();
            }
        }

        /// <summary>
        /// The same scroll offset is added to the current position, so the distance is compared in
        /// content coordinates against the stored start point.
        /// </summary>
        private void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dragData != null && dragData.Count > 0 && e.LeftButton == MouseButtonState.Pressed &&
                DragDropUtilities.IsDragMove(initialMousePosition, e.GetPosition(topWindow) + new Vector(0, scrollBar.Value)))
            {
                DataObject dataObject = new DataObject(dataFormat.Name, dragData);

                // For the length of the drag the window is made a drop target, so its handlers
                // keep moving the adorner when the pointer is outside any tree view. Those
                // handlers set the effect to None, so nothing can be dropped on the window itself.
                bool tmpAllowDrop = topWindow.AllowDrop;
                topWindow.AllowDrop = true;
                topWindow.DragEnter += TopWindow_DragEnter;
                topWindow.DragOver += TopWindow_DragOver;
                topWindow.DragLeave += TopWindow_DragLeave;

                // DoDragDrop blocks until the drop ends or is cancelled, so everything below runs
                // only after the whole drag has finished.
                DragDrop.DoDragDrop(sender as DependencyObject, dataObject, sourceTreeView.RequiredEffects);

                if (targetTreeView != null)
                {
                    targetTreeView.OnDropDone();
                    targetTreeView = null;
                }
                
                RemoveDraggingAdorner();
                topWindow.AllowDrop = tmpAllowDrop;
                topWindow.DragEnter -= TopWindow_DragEnter;
                topWindow.DragOver -= TopWindow_DragOver;
                topWindow.DragLeave -= TopWindow_DragLeave;               
                // Clearing the list stops further moves with the button still held from starting a
                // second drag until the next press.
                dragData = null;
            }
        }

        /// <summary>
        /// A release without a drag drops the prepared items, so a later move does not start a drag
        /// from a stale press.
        /// </summary>
        private void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragData = null;
        }
        #endregion Drag operations

        #region Drop operations
        /// <summary>
        /// The target is recorded even when it refuses the drop, so OnDropDone is still called on
        /// it after the drag. Marking the preview event handled also keeps the window's bubbling
        /// DragEnter from running over the tree, because both routed events share one set of event
        /// arguments.
        /// </summary>
        private void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            IDropOperation dropOpeation = sender as IDropOperation;
            targetTreeView = dropOpeation;
            if (dropOpeation != null)
            {
                if (!dropOpeation.IsDropAllowed(sourceTreeView as TreeView))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                Point currentPoint = e.GetPosition(topWindow);
                Point screenPoint = e.GetPosition(sender as IInputElement);
                // The scroll offset is added only while the pointer lies within the target's
                // height, to match the start point stored in content coordinates. Outside that
                // band, window coordinates are used as they are.
                if (screenPoint.Y > 0 && screenPoint.Y < (sender as TreeView).ActualHeight)
                {
                    currentPoint.Y += scrollBar.Value;
                }
                // The adorner offset is the current point minus the start point. A start of 160
                // and a current point of 130 plus 40 scroll gives an offset of 10.
                ShowDraggingAdorner(initialMousePosition, currentPoint);
                object data = e.Data.GetData(dataFormat.Name);
                dropOpeation.DragEnterOrOver(data, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Repeats the enter logic on every move over the target, so the adorner and the target's
        /// feedback track the pointer. Adorners already created are only moved, not rebuilt.
        /// </summary>
        private void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {            
            IDropOperation dropOpeation = sender as IDropOperation;
            targetTreeView = dropOpeation;
            if (dropOpeation != null)
            {
                if (!dropOpeation.IsDropAllowed(sourceTreeView as TreeView))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                Point currentPoint = e.GetPosition(topWindow);
                Point screenPoint = e.GetPosition(sender as IInputElement);
                if (screenPoint.Y > 0 && screenPoint.Y < (sender as TreeView).ActualHeight)
                {
                    currentPoint.Y += scrollBar.Value;
                }
                ShowDraggingAdorner(initialMousePosition, currentPoint);
                object data = e.Data.GetData(dataFormat.Name);
                dropOpeation.DragEnterOrOver(data, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The adorners are detached before the target's DropData runs, so they are gone whatever
        /// the drop does. The source is told the drop finished through OnDropDone after DoDragDrop
        /// returns.
        /// </summary>
        private void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            IDropOperation dropOpeation = sender as IDropOperation;
            targetTreeView = dropOpeation;
            if (dropOpeation != null)
            {
                if (!dropOpeation.IsDropAllowed(sourceTreeView as TreeView))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                RemoveDraggingAdorner();
                object data = e.Data.GetData(dataFormat.Name);
                dropOpeation.DropData(data, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// A target that refuses the source leaves the adorners in place here, and they are removed
        /// only when the drag ends or a later leave or drop succeeds.
        /// </summary>
        private void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            IDropOperation dropOpeation = sender as IDropOperation;
            targetTreeView = dropOpeation;
            if (dropOpeation != null)
            {
                if (!dropOpeation.IsDropAllowed(sourceTreeView as TreeView))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }

                //Left the drop target, remove the dragging adorner.
                RemoveDraggingAdorner();

                object data = e.Data.GetData(dataFormat.Name);
                dropOpeation.LeaveDropTarget(data, e);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The scroll offset is taken away from the stored start, so both points are in window
        /// coordinates. For example, a stored 160 with scroll 40 gives 120, and a pointer at 200
        /// places the adorner 80 below its start.
        /// </summary>
        private void TopWindow_DragEnter(object sender, DragEventArgs e)
        {
            Point initialPoint = new Point();
            initialPoint.X = initialMousePosition.X;
            initialPoint.Y = initialMousePosition.Y - scrollBar.Value;
            ShowDraggingAdorner(initialPoint, e.GetPosition(topWindow));
            // Setting None here shows the no-drop cursor over any part of the window that is not a
            // drop target tree.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void TopWindow_DragOver(object sender, DragEventArgs e)
        {
            Point initialPoint = new Point();
            initialPoint.X = initialMousePosition.X;
            initialPoint.Y = initialMousePosition.Y - scrollBar.Value;
            ShowDraggingAdorner(initialPoint, e.GetPosition(topWindow));
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void TopWindow_DragLeave(object sender, DragEventArgs e)
        {
            RemoveDraggingAdorner();
            e.Handled = true;
        }
        #endregion Drop operations

        #region Dragging adorner

        /// <summary>
        /// Does nothing unless the source asks for adorners. With more than five items, one adorner
        /// showing the count is built on the container pressed first. With fewer, each item gets an
        /// adorner drawn from its own container and the template for its type. Adorners are built
        /// once and cached, so later calls only shift them by the given offset.
        /// </summary>
        private void ShowDraggingAdorner(Point initialPoint, Point currentPosition)
        {   
            if(sourceTreeView != null && sourceTreeView.ShowDraggingAdorner)
            {               
                DraggingAdorner draggingAdorner = null;
                // Exactly five items still get one adorner each, and six or more switch to the
                // single count adorner.
                if (dragData.Count > 5)
                {
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(sourceTreeView as Visual);
                    FrameworkElement itemContainer = initialContainer;
                    if (!draggingAdorners.ContainsKey(dragData))
                    {
                        draggingAdorner = new DraggingAdorner(
                        dragData.Count, itemContainer, adornerLayer);
                        draggingAdorners.Add(dragData, draggingAdorner);
                    }
                    else
                    {
                        draggingAdorner = draggingAdorners[dragData];
                    }

                    draggingAdorner.SetPosition(currentPosition.X - initialPoint.X, currentPosition.Y - initialPoint.Y);
                }
                else
                {                    
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(sourceTreeView as Visual);
                    foreach (object data in dragData)
                    {
                        if (!draggingAdorners.ContainsKey(data))
                        {
                            FrameworkElement itemContainer = sourceTreeView.GetItemContainer(data);
                            object draggingData = sourceTreeView.GetAdornerData(data);

                            draggingAdorner = new DraggingAdorner(draggingData,
                                GetDataTemplate(data.GetType()), itemContainer, adornerLayer);
                            draggingAdorners.Add(data, draggingAdorner);
                        }
                        else
                        {
                            draggingAdorner = draggingAdorners[data];
                        }
                        draggingAdorner.SetPosition(currentPosition.X - initialPoint.X, currentPosition.Y - initialPoint.Y);
                    }
                }               
            }
        }

        /// <summary>
        /// Clearing the cache means the next ShowDraggingAdorner call creates fresh adorners, as
        /// happens when the pointer leaves a tree and comes back.
        /// </summary>
        private void RemoveDraggingAdorner()
        {
            foreach (DraggingAdorner draggingAdorner in draggingAdorners.Values)
            {
                draggingAdorner.Detach();
            }
            draggingAdorners.Clear();
        }

        /// <summary>
        /// Looks up the implicit template registered for the item's type, searching from the source
        /// tree up through its resources. A resource under that key that is not a DataTemplate
        /// yields null.
        /// </summary>
        private DataTemplate GetDataTemplate(Type type)
        {
            DataTemplateKey dataTemplateKey = new DataTemplateKey(type);
            return (sourceTreeView as TreeView).FindResource(dataTemplateKey) as DataTemplate;
        }

        #endregion Dragging adorner
    }
}
