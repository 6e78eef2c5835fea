// Stand-in for the framework's UI helpers: design mode, walks of the WPF visual tree.
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Autodesk.Map.IM.Forms.WpfControls
{
    public static class UIHelper
    {
        /// <summary>True while a designer (not the program) creates the controls.</summary>
        public static bool IsInDesignModeStatic
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>The nearest element of type T at or above the given one, or null.</summary>
        public static T FindVisualAncestorByType<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return (T)element;
        }

        /// <summary>The first element of type T below the given one, searched depth first, or null.</summary>
        public static T FindVisualDescendantByType<T>(DependencyObject element) where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                T found = child as T ?? FindVisualDescendantByType<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
