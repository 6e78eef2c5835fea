// Stand-in for the framework's WPF extension methods: visual tree search and message pumping.
using System.Windows;
using System.Windows.Threading;

namespace Autodesk.Map.IM.Forms.WpfControls
{
    public static class Extensions
    {
        public static T FindVisualDescendantByType<T>(this DependencyObject element) where T : DependencyObject
        {
            return UIHelper.FindVisualDescendantByType<T>(element);
        }

        /// <summary>Runs the work queued on the element's dispatcher (painting, completed workers) and returns.</summary>
        public static void DoEvents(this DispatcherObject element)
        {
            var frame = new DispatcherFrame();
            element.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(done =>
            {
                ((DispatcherFrame)done).Continue = false;
                return null;
            }), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
