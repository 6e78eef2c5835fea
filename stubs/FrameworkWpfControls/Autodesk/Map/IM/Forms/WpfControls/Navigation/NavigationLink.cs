// Stand-in for the framework's navigation link: one step of a navigation panel that leads to a page.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.Navigation
{
    public class NavigationLink : Button
    {
        public static readonly RoutedEvent NavigatedEvent = EventManager.RegisterRoutedEvent(
            "Navigated", RoutingStrategy.Bubble, typeof(EventHandler<NavigatedEventArgs>), typeof(NavigationLink));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(NavigationLink), new PropertyMetadata(null, OnTextChanged));

        private string displayText;

        /// <summary>A link declared in XAML: its name is the name of the page type it leads to.</summary>
        public NavigationLink()
        {
        }

        public NavigationLink(string name, string displayText, Type pageType)
        {
            Name = name;
            PageType = pageType;
            DisplayText = displayText;
        }

        /// <summary>Whether the wizard may pass the link's step by (e.g. an optional search).</summary>
        public bool IsSkipable { get; set; }

        /// <summary>The page type the link leads to.</summary>
        public Type PageType { get; internal set; }

        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; OnTextChanged(this, default(DependencyPropertyChangedEventArgs)); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var link = (NavigationLink)d;
            link.Content = string.IsNullOrEmpty(link.Description) ? link.DisplayText : link.DisplayText + "\n" + link.Description;
        }

        public static void AddNavigatedHandler(DependencyObject element, EventHandler<NavigatedEventArgs> handler)
        {
            ((UIElement)element).AddHandler(NavigatedEvent, handler);
        }

        public static void RemoveNavigatedHandler(DependencyObject element, EventHandler<NavigatedEventArgs> handler)
        {
            ((UIElement)element).RemoveHandler(NavigatedEvent, handler);
        }

        protected override void OnClick()
        {
            base.OnClick();
            var panel = Parent as NavigationPanel;
            if (panel != null && panel.CanNavigate)
                panel.NavigateTo(this);
        }

        /// <summary>Raised (bubbling) by the panel when it has moved to a link.</summary>
        public class NavigatedEventArgs : RoutedEventArgs
        {
            public NavigatedEventArgs(NavigationLink link) : base(NavigatedEvent, link)
            {
                Link = link;
            }

            public NavigationLink Link { get; }
        }
    }
}
