using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>
    /// Base of the ribbon's user controls: a control starts listening when the ribbon has loaded it and stops when it
    /// is unloaded, so a control of a hidden ribbon panel holds no handlers.
    /// </summary>
    public abstract class IndustryModelUserControl : UserControl
    {
        protected IndustryModelUserControl()
        {
            Loaded += OnIndustryModelControlLoaded;
            Unloaded += OnIndustryModelControlUnload;
        }

        /// <summary>Called when the control has been loaded into its parent.</summary>
        protected abstract void OnIndustryModelControlLoaded(object sender, RoutedEventArgs e);

        /// <summary>Called when the control has been unloaded from its parent.</summary>
        protected abstract void OnIndustryModelControlUnload(object sender, RoutedEventArgs e);
    }
}
