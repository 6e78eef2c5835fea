/*
 * Hyperlink that chooses one of three help topics from its own element Name, so a single class
 * serves several links in markup. Each expected Name maps to one topic constant.
 */
using System.Windows;
using System.Windows.Documents;

namespace AcWorkspaceSelector
{
    public class WorkspaceSelectionHelpHyperlink : Hyperlink
    {
        private const string helptopicSelectWorkspaceLater = "workspace_later";
        private const string helptopicCustomWorkspace = "custom_workspace";
        private const string helptopicSkipWorkspaceSelection = "skip_workspace_selection";

        public WorkspaceSelectionHelpHyperlink()
        {
            this.Click += new RoutedEventHandler(OnWorkspaceSelectionHelpHyperlinkClicked);
        }

        private void OnWorkspaceSelectionHelpHyperlinkClicked(object sender, RoutedEventArgs e)
        {
            // Name is the name the element was given in markup. An empty Name, or one that is none
            // of the three cases, opens no help, so renaming a link in markup silently disables
            // it.
            if (!string.IsNullOrEmpty(this.Name))
            {
                switch (this.Name)
                {
                    case "SelectWorkspaceLaterHyperlink":
                        WorkspaceUtilities.ShowHelp(WorkspaceSelectionHelpHyperlink.helptopicSelectWorkspaceLater);
                        break;
                    case "CustomWorkspaceHyperlink":
                        WorkspaceUtilities.ShowHelp(WorkspaceSelectionHelpHyperlink.helptopicCustomWorkspace);
                        break;
                    case "SkipWorkspaceSelectionHyperlink":
                        WorkspaceUtilities.ShowHelp(WorkspaceSelectionHelpHyperlink.helptopicSkipWorkspaceSelection);
                        break;
                }
            }
        }
    }
}
