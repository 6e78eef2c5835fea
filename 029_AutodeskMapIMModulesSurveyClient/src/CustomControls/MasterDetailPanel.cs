/*
 * A ContentControl with three extra UIElement slots, Header, ToolBar and Master, alongside its
 * Content. Where each slot appears is decided by the default style's template, which is keyed to
 * this type.
 */
using System.Windows.Controls;
using System.Windows;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls
{
    public class MasterDetailPanel : ContentControl
    {
        static MasterDetailPanel()
        {
            // Overriding the default style key makes WPF look up the theme style registered for
            // MasterDetailPanel rather than the one for ContentControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterDetailPanel), new FrameworkPropertyMetadata(typeof(MasterDetailPanel)));
        }

        /// <summary>
        /// As dependency properties, these slots can be bound by the template through
        /// TemplateBinding. The null default leaves a slot empty.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(UIElement), typeof(MasterDetailPanel),
            new FrameworkPropertyMetadata(null));

        public UIElement Header
        {
            get
            {
                return (UIElement)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        public static readonly DependencyProperty ToolBarProperty =
            DependencyProperty.Register("ToolBar", typeof(UIElement), typeof(MasterDetailPanel),
            new FrameworkPropertyMetadata(null));

        public UIElement ToolBar
        {
            get
            {
                return (UIElement)GetValue(ToolBarProperty);
            }
            set
            {
                SetValue(ToolBarProperty, value);
            }
        }

        public static readonly DependencyProperty MasterProperty =
            DependencyProperty.Register("Master", typeof(UIElement), typeof(MasterDetailPanel),
            new FrameworkPropertyMetadata(null));

        public UIElement Master
        {
            get
            {
                return (UIElement)GetValue(MasterProperty);
            }
            set
            {
                SetValue(MasterProperty, value);
            }
        }
    }
}
