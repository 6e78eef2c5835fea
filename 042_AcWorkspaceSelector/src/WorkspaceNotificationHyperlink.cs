/*
 * Hyperlink that opens the help topic about the workspace switch prompt when clicked, wherever it
 * appears in markup.
 */
using System.Windows;
using System.Windows.Documents;

namespace AcWorkspaceSelector
{
    public class WorkspaceNotificationHyperlink : Hyperlink
    {
        private const string helptopicWorkspaceSwitchPrompt = "workspace_switch_prompt";

        public WorkspaceNotificationHyperlink()
        {
            this.Click += new RoutedEventHandler(OnWorkspaceTellMeMoreClicked);
        }

        private void OnWorkspaceTellMeMoreClicked(object sender, RoutedEventArgs e)
        {
            WorkspaceUtilities.ShowHelp(helptopicWorkspaceSwitchPrompt);
        }
    }
}
