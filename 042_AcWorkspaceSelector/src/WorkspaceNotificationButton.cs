/*
 * Button whose Tag holds a resource key. Clicking it switches to the workspace that key names.
 */
using System.Windows;
using System.Windows.Controls;

namespace AcWorkspaceSelector
{
    public class WorkspaceNotificationButton : Button
    {
        public WorkspaceNotificationButton()
        {
            this.Click += new RoutedEventHandler(OnSwitchButtonClicked);
        }

        private void OnSwitchButtonClicked(object sender, RoutedEventArgs e)
        {
            if (!(sender is WorkspaceNotificationButton))
            {
                return;
            }
            var resourceTag = ((WorkspaceNotificationButton)sender).Tag as string;
            if (!string.IsNullOrEmpty(resourceTag))
            {
                // The flag is raised before switching, so the WSCURRENT change this switch causes
                // is skipped by WorkspaceSelector's handler. SwitchToWorkspace already records
                // that switch itself.
                WorkspaceSelector.ignoreSysvarChangedEventsOnce = true;
                WorkspaceNotification.SwitchToWorkspace(resourceTag);
            }
        }
    }
}
