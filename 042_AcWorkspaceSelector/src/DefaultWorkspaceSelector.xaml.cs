/*
 * Dialog for choosing a default workspace from three radio buttons, where each button's displayed
 * content is also the workspace name. The caller may preset a choice through
 * SelectedDefaultWorkspaceName, shows the window modally, and reads the same property back after a
 * true result. Escape closes the window without setting a result.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace AcWorkspaceSelector
{
    /// <summary>
    /// Interaction logic for DefaultWorkspaceSelector.xaml
    /// </summary>
    public partial class DefaultWorkspaceSelector : Window
    {
        public DefaultWorkspaceSelector()
        {
            InitializeComponent();
            this.PreviewKeyDown += new KeyEventHandler(OnPreviewKeyDown);
        }

        public string SelectedDefaultWorkspaceName
        {
            get
            {
                // Buttons are tested in a fixed order and the first checked one wins. With none
                // checked, such as a fresh dialog with no preset, the result is an empty string,
                // which the caller treats as no choice.
                if ((PlanningAnalysisRadioButton.IsChecked ?? false))
                {
                    return PlanningAnalysisRadioButton.Content.ToString();
                }
                if ((MaintenanceRadioButton.IsChecked ?? false))
                {
                    return MaintenanceRadioButton.Content.ToString();
                }
                if ((TwoDeeDraftingRadioButton.IsChecked ?? false))
                {
                    return TwoDeeDraftingRadioButton.Content.ToString();
                }

                return string.Empty;
            }

            set
            {
                if (object.ReferenceEquals(null, value))
                {
                    throw new ArgumentNullException("value");
                }

                // Matching ignores case, so a stored name that differs from a button's content
                // only in case still checks that button. A name matching none of the three leaves
                // the check state as it was.
                if (value.Equals(PlanningAnalysisRadioButton.Content.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    PlanningAnalysisRadioButton.IsChecked = true;
                }
                else if (value.Equals(MaintenanceRadioButton.Content.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    MaintenanceRadioButton.IsChecked = true;
                }
                else if (value.Equals(TwoDeeDraftingRadioButton.Content.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    TwoDeeDraftingRadioButton.IsChecked = true;
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void OnSelectButtonClicked(Object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is what makes ShowDialog return true. The Escape path only
            // closes, so ShowDialog returns false there.
            this.DialogResult = true;
            this.Close();
        }
    }
}
