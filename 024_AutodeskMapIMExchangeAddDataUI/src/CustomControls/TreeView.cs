/*
 * A TreeView that, when it prepares a container for a FeatureClassMapping with neither source nor
 * target, scrolls the nearest ScrollViewer above that container to the bottom. GetScrollViewer
 * finds that ScrollViewer by walking up the visual tree.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.Map.IM.Exchange.AddData.UI.CustomControls
{
    public class TreeView : System.Windows.Controls.TreeView
    {
        internal static ScrollViewer GetScrollViewer(DependencyObject element)
        {
            DependencyObject parent = element;
            // The walk starts from the element's parent, not the element itself, and returns null
            // if it reaches the top of the tree without finding a ScrollViewer.
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is ScrollViewer));
            return parent as ScrollViewer;
        }

         protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeViewItem();
        }

         protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
         {
             base.PrepareContainerForItemOverride(element, item);
             TreeViewItem container = element as TreeViewItem;
             if (container == null)
             {
                 return;
             }

             var newItem = item as FeatureClassMapping;
             if (newItem != null && newItem.Source == null && newItem.Target == null)
             {
                 // If the container has no visual parent yet, no ScrollViewer is found and nothing
                 // scrolls.
                 var scrollViewer = GetScrollViewer(container);
                 if (scrollViewer != null)
                 {
                     scrollViewer.ScrollToBottom();
                 }
             }
         }
    }
}
