/*
 * Picks a WPF data template for each bound item by its runtime type, looking it up by key in the
 * Templates.xaml resource dictionary.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.View.Controls
{
    internal class MarkupTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A new dictionary is loaded from the pack URI on every call.
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("pack://application:,,,/Autodesk.Gis.UI.EnhancedStyleEditor;component/View/Controls/Resources/Templates.xaml", UriKind.RelativeOrAbsolute);

            // Any other item, null included, gets StringTemplate; a resource that is not a
            // DataTemplate yields null.
            if (item is Expression)
                return dict["ExpressionTemplate"] as DataTemplate;
            else if (item is StaticText)
                return dict["StaticTextTemplate"] as DataTemplate;
            else
                return dict["StringTemplate"] as DataTemplate;

        }
    }
}
