using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Tools.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// Represents the our own tree view model for the display model repository.
    /// </summary>
    public class DisplayModelRepositoryTreeView : TreeView, IDragOperation
    {
        /// <summary>
        /// Constructs one 
        /// </summary>
        public DisplayModelRepositoryTreeView()
        {
            // Starts empty; the RepositoryPath setter fills it with a single root directory node
            // once the control is loaded.
            rootNode = new ObservableCollection<DirectoryData>();
            this.Loaded += DisplayModelRepositoryTreeView_Loaded;
            this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnNodeExpanded));
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DisplayModelRepositoryTreeView_PreviewMouseLeftButtonDown);
            this.PreviewMouseRightButtonDown += DisplayModelRepositoryTreeView_PreviewMouseRightButtonDown;
        }


        void DisplayModelRepositoryTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // We should get the application from context instead of from global.
            // The container of DM dialog may not be main app window when dialog is show from gen rel editor.
            DependencyObject source = VisualTreeHelper.GetParent(this);
            // Walks up the visual tree until the hosting dialog is found. The loop has no stop at
            // the top, so this control must only be placed inside an
            // EnhancedDisplayModelPropertiesDialog.
            while (!(source is EnhancedDisplayModelPropertiesDialog))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            Autodesk.Map.IM.Forms.Application application = (source as EnhancedDisplayModelPropertiesDialog).Application;
            // The repository path comes from the settings of the dialog's own application, so the
            // dialog works when hosted by a window other than the main one.
            ISettings settings = application.Services.GetService<ISettings>();
            if (settings == null)
            {
                throw new InvalidOperationException("ISettings service must be registered.");
            }

            // Setting the path here rebuilds the root node; an empty, missing or unreadable path
            // leaves the tree as it was.
            this.RepositoryPath = settings.RepositoryPath;
        }


        void OnNodeExpanded(object sender, RoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as TreeViewItem;
            // Only lazy-load nodes are loaded on expand, and each only on its first expansion, so
            // reopening a node does not load it again.
            var lazyLoadNode = treeViewItem.DataContext as ILazyLoadNode;
            if (lazyLoadNode != null && !lazyLoadNode.IsLoaded)
            {
                lazyLoadNode.OnFirstLoaded(treeViewItem); // load node if it is never expanded before
            }
        }

        void DisplayModelRepositoryTreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hit test uses the mouse position on this control rather than e.OriginalSource,
            // so the exact visual under the cursor decides whether a drag may start.
            DependencyObject originalSource = VisualTreeHelper.HitTest(this, e.GetPosition(this)).VisualHit;
            // Clear last drag item before start a new drag operation.
            dragItem = null;
            dragContainer = null;

            // Drag operation only possible when the mouse cursor is over the text of the tree item header.
            if (originalSource is TextBlock)
            {
                // The ContentPresenter of the header carries the node as its DataContext; that
                // presenter is also what GetItemContainer returns.
                dragContainer = UIHelper.FindVisualAncestorByType<ContentPresenter>(originalSource);
                dragItem = dragContainer.DataContext;
            }
        }
        void DisplayModelRepositoryTreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selectedTreeViewItem = UIHelper.FindVisualAncestorByType<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (null != selectedTreeViewItem)
            {
                // Select the item manually because mouse right button down will not trigger automatic item selection.
                selectedTreeViewItem.Focus();
                selectedTreeViewItem.IsSelected = true;
                // Marking the event handled keeps the tree from changing the selection again after
                // the manual selection above.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Gets our display model hierarchical data.
        /// </summary>
        public ObservableCollection<DirectoryData> Root
        {
            get
            {
                return rootNode;
            }
        }
        /// <summary>
        /// Sets the repository path.
        /// </summary>
        public String RepositoryPath
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var rootDir = new DirectoryInfo(value);
                    if (rootDir.Exists && rootDir.IsReadable())
                    {
                        // Clearing first keeps at most one root directory in the tree when the
                        // path is set again.
                        rootNode.Clear();

                        // We should get the application from context instead of from global.
                        // The container of DM dialog may not be main app window when dialog is show from gen rel editor.
                        DependencyObject source = VisualTreeHelper.GetParent(this);
                        while (!(source is EnhancedDisplayModelPropertiesDialog))
                        {
                            source = VisualTreeHelper.GetParent(source);
                        }

                        Autodesk.Map.IM.Forms.Application application = (source as EnhancedDisplayModelPropertiesDialog).Application;

                        rootNode.Add(new DirectoryData(application, rootDir));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the items to drag in this operation.
        /// </summary>
        /// <returns>A list of selected items.</returns>
        public List<object> GetDragItems()
        {
            List<object> selectedItems = new List<object>();

            if (dragItem != null)
            {
                // Only insertable maps and layers can be dragged; directories give an empty list,
                // so no drag data is offered.
                if (dragItem is InsertableLayerNode || dragItem is InsertableMapNode)
                {
                    selectedItems.Add(dragItem);
                }
            }

            return selectedItems;
        }

        /// <summary>
        /// Gets a value whether the item should be dragged form treeview or not.
        /// </summary>
        public bool ShowDraggingAdorner
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The data passed to render dragging adorner.
        /// </summary>
        /// <param name="dragItem">The drag item which is set by method "GetDragItem()".</param>
        /// <returns>The data of dragging adorner.</returns>
        public object GetAdornerData(object dragItem)
        {
            return dragItem;
        }

        /// <summary>
        /// Gets the UI container for specified item.
        /// </summary>
        /// <param name="item">The item to get container.</param>
        /// <returns>The container for the specified item.</returns>
        public FrameworkElement GetItemContainer(object item)
        {
            return dragContainer;
        }

        public DragDropEffects RequiredEffects
        {
            // Items are copied out of the repository; the source tree is never changed by a drop.
            get { return DragDropEffects.Copy; }
        }

        private ObservableCollection<DirectoryData> rootNode;
        private object dragItem;
        private FrameworkElement dragContainer;
    }
}
