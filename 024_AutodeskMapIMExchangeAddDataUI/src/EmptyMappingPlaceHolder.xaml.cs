using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Map.IM.Exchange.AddData;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Exchange.AddData.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for EmptyMappingPlaceHolder.xaml
    /// </summary>
    public partial class EmptyMappingPlaceHolder : UserControl
    {
        public EmptyMappingPlaceHolder()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Represents a specialized data template selector for the view.
    /// </summary>
    public class FdoDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Without an enclosing view or its FDO context, null is returned, and WPF then uses no
            // template.
            ImportFdoConnectionView view = this.GetView(container);
            if (view == null)
            {
                return null;
            }

            ImportFdoConnectionContext ctx = view.DataContext as ImportFdoConnectionContext;
            if (ctx == null)
            {
                return null;
            }

            // IsSingleMode chooses between the two templates, looked up by key from the view's
            // resources.
            if (ctx.IsSingleMode)
            {
                return view.FindResource("SingleSelectionTemplate") as DataTemplate;
            }
            else
            {
                return view.FindResource("MultipleSelectionTemplate") as DataTemplate;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <param name="reference">The reference.</param>
        private ImportFdoConnectionView GetView(DependencyObject reference)
        {
            // The walk starts at the container's parent and goes up the visual tree until it finds
            // the view or reaches the root, where GetParent returns null.
            ImportFdoConnectionView theView = null;
            DependencyObject parent = reference;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
                theView = parent as ImportFdoConnectionView;
            } while (theView == null && parent != null);
            return theView;
        }
    }
}
