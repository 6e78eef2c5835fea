// Stand-in for the framework's wizard controller: builds the wizard control and moves between its pages.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Autodesk.Map.IM.Forms.WpfControls.Navigation;
using Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard
{
    public class DefaultWizardController
    {
        public static readonly RoutedCommand FinishCommand = new RoutedCommand("FinishCommand", typeof(DefaultWizardController));

        public DefaultWizardController(Autodesk.Map.IM.Forms.Application application, WizardDataObject dataObject)
        {
            Application = application;
            DataObject = dataObject;
        }

        /// <summary>Raised when a page has been shown and initialised.</summary>
        public event NavigatedEventHandler PageLoaded;

        public Autodesk.Map.IM.Forms.Application Application { get; }

        public WizardDataObject DataObject { get; }

        public WizardControl WizardControl { get; private set; }

        public WizardControl CreateWizardControl(NavigationPanel navigationPanel)
        {
            WizardControl = new WizardControl(navigationPanel);
            navigationPanel.Navigating += (sender, e) => ShowPage(e.Link);
            WizardControl.ContentFrame.Navigated += OnFrameNavigated;
            WizardControl.GetButton("BackButton").Click += (sender, e) => NavigateToPreviousPage();
            WizardControl.GetButton("NextButton").Click += (sender, e) => NavigateToNextPage();
            WizardControl.GetButton("FinishButton").Command = FinishCommand;
            WizardControl.CommandBindings.Add(new CommandBinding(FinishCommand, OnFinish));
            WizardControl.GetButton("CancelButton").Click += (sender, e) => Window.GetWindow(WizardControl)?.Close();
            ConfigureWizardControl();
            if (navigationPanel.Links.Count > 0)
                navigationPanel.NavigateTo(navigationPanel.Links[0]);
            return WizardControl;
        }

        public WizardWindow CreateWizardWindow(string title, NavigationPanel navigationPanel)
        {
            return new WizardWindow(title, CreateWizardControl(navigationPanel));
        }

        protected virtual void ConfigureWizardControl()
        {
        }

        public Button GetButton(string name)
        {
            return WizardControl.GetButton(name);
        }

        public void HideButton(string name)
        {
            GetButton(name).Visibility = Visibility.Collapsed;
        }

        public void RenameButton(string name, string text)
        {
            GetButton(name).Content = text;
        }

        public virtual void OnFinish(object sender, ExecutedRoutedEventArgs e)
        {
            NavigateToNextPage();
        }

        /// <summary>Moves on unless the current page reports errors.</summary>
        public virtual void NavigateToNextPage()
        {
            var page = WizardControl.ContentFrame.Content as BasePage;
            if (page != null && !page.Validate())
                return;
            NavigationPanel panel = WizardControl.NavigationPanel;
            panel.NavigateTo(panel.NextNavigationLink);
        }

        public void NavigateToPreviousPage()
        {
            NavigationPanel panel = WizardControl.NavigationPanel;
            int index = panel.Links.IndexOf(panel.CurrentLink);
            panel.NavigateTo(panel.Links.Take(Math.Max(index, 0)).LastOrDefault(l => l.IsEnabled));
        }

        public void EnableLink(string name)
        {
            SetLinkEnabled(name, true);
        }

        public void DisableLink(string name)
        {
            SetLinkEnabled(name, false);
        }

        private void SetLinkEnabled(string name, bool enabled)
        {
            NavigationLink link = WizardControl.NavigationPanel.Links.FirstOrDefault(l => l.Name == name);
            if (link != null)
                link.IsEnabled = enabled;
        }

        /// <summary>Disables every link after the current one.</summary>
        public void DisableFollowingNavigationLinks()
        {
            NavigationPanel panel = WizardControl.NavigationPanel;
            foreach (NavigationLink link in panel.Links.Skip(panel.Links.IndexOf(panel.CurrentLink) + 1))
                link.IsEnabled = false;
        }

        /// <summary>Enables every link up to the given one.</summary>
        public void EnablePreviousNavigationLinks(NavigationLink lastLink)
        {
            NavigationPanel panel = WizardControl.NavigationPanel;
            int last = panel.Links.IndexOf(lastLink);
            for (int i = 0; i <= last; i++)
                panel.Links[i].IsEnabled = true;
        }

        private void ShowPage(NavigationLink link)
        {
            if (link.PageType == null)
                return;
            var page = (BasePage)Activator.CreateInstance(link.PageType, true);
            // A page declared in XAML without a constructor of its own is built here (a second call does nothing).
            (page as System.Windows.Markup.IComponentConnector)?.InitializeComponent();
            page.Controller = this;
            page.DataContext = DataObject;
            (WizardControl.ContentFrame.Content as BasePage)?.CleanUpUI();
            WizardControl.ContentFrame.Navigate(page);
        }

        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            var page = e.Content as BasePage;
            if (page != null)
            {
                WizardControl.ShowTaskButton(page.TaskButton);
                page.InitUI();
            }
            PageLoaded?.Invoke(sender, e);
        }
    }
}
