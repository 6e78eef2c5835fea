// Stand-in for the framework's wizard control: navigation panel, page frame, task button and wizard buttons.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Autodesk.Map.IM.Forms.WpfControls.Navigation;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard
{
    public class WizardControl : DockPanel
    {
        private readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        private readonly Expander navigationExpander;
        private readonly ContentControl taskButtonHost = new ContentControl();

        public WizardControl(NavigationPanel navigationPanel)
        {
            NavigationPanel = navigationPanel;
            navigationExpander = new Expander { IsExpanded = true, Content = navigationPanel };
            SetDock(navigationExpander, Dock.Left);
            Children.Add(navigationExpander);

            var buttonBar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string name in new[] { "BackButton", "NextButton", "FinishButton", "CancelButton" })
            {
                var button = new Button { Name = name, Content = name.Replace("Button", ""), MinWidth = 75, Margin = new Thickness(3) };
                buttons.Add(name, button);
                buttonBar.Children.Add(button);
            }
            var bottom = new DockPanel();
            bottom.Children.Add(taskButtonHost);
            bottom.Children.Add(buttonBar);
            SetDock(bottom, Dock.Bottom);
            Children.Add(bottom);

            ContentFrame = new Frame { NavigationUIVisibility = NavigationUIVisibility.Hidden };
            Children.Add(ContentFrame);
        }

        public NavigationPanel NavigationPanel { get; }

        public Frame ContentFrame { get; }

        public object NavigationExpanderHeaderContent
        {
            get { return navigationExpander.Header; }
            set { navigationExpander.Header = value; }
        }

        public Button NextButton
        {
            get { return GetButton("NextButton"); }
        }

        /// <summary>The wizard button of that name (BackButton, NextButton, FinishButton, CancelButton), else null.</summary>
        public Button GetButton(string name)
        {
            Button button;
            return buttons.TryGetValue(name, out button) ? button : null;
        }

        /// <summary>Shows the task button of the current page.</summary>
        internal void ShowTaskButton(Button taskButton)
        {
            taskButtonHost.Content = taskButton;
        }
    }
}
