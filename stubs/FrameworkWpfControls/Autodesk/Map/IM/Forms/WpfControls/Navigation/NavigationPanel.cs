// Stand-in for the framework's navigation panel: an ordered list of links, one of them current.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.Map.IM.Forms.WpfControls.Navigation
{
    public class NavigationPanel : StackPanel
    {
        private readonly List<NavigationLink> links = new List<NavigationLink>();

        /// <summary>Raised before the panel moves to a link; the wizard shows the link's page.</summary>
        public event EventHandler<NavigationLink.NavigatedEventArgs> Navigating;

        public IList<NavigationLink> Links
        {
            get { return links; }
        }

        public NavigationLink CurrentLink { get; private set; }

        /// <summary>False while a task runs: the links do not navigate.</summary>
        public bool CanNavigate { get; private set; } = true;

        /// <summary>The first enabled link after the current one, or null.</summary>
        public NavigationLink NextNavigationLink
        {
            get
            {
                int index = links.IndexOf(CurrentLink);
                return links.Skip(index + 1).FirstOrDefault(l => l.IsEnabled);
            }
        }

        /// <summary>Takes in the links declared in XAML, each leading to the page type of its name in the panel's assembly.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (NavigationLink link in Descendants(this).Where(l => !links.Contains(l)))
            {
                link.PageType = link.PageType ?? GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == link.Name);
                links.Add(link);
            }
        }

        private static IEnumerable<NavigationLink> Descendants(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var link = child as NavigationLink;
                if (link != null)
                    yield return link;
                else if (child is DependencyObject)
                    foreach (NavigationLink inner in Descendants((DependencyObject)child))
                        yield return inner;
            }
        }

        protected NavigationLink AddLink(NavigationLink link)
        {
            links.Add(link);
            Children.Add(link);
            return link;
        }

        public void ForceCanNavigateRequery(bool canNavigate = true)
        {
            CanNavigate = canNavigate;
            CommandManager.InvalidateRequerySuggested();
        }

        public void NavigateTo(NavigationLink link)
        {
            if (link == null || !links.Contains(link))
                return;
            var args = new NavigationLink.NavigatedEventArgs(link);
            Navigating?.Invoke(this, args);
            CurrentLink = link;
            link.RaiseEvent(args);
        }
    }
}
